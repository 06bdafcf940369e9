/*
 * A MonoBehaviour that switches itself off in Awake and holds helpers that draw FPS, system,
 * profiler and screen details as GUI labels. Each helper returns the number of text lines it drew,
 * so a caller can stack the next label below it.
 */
using UnityEngine;
using System;
using UnityEngine.Profiling;

public class StatsDisplay : MonoBehaviour
{
    float deltaTime;

    uint total;
    uint totalLoaded;
    uint dilaogNum;
    uint toastNum;
    uint clickNum;

    float coefficient = 1.3f;

    void Awake()
    {
        // Unity stops calling Update and OnGUI on a disabled behaviour, so nothing runs until code
        // sets enabled to true.
        enabled = false;
    }

    int OutputFPSInfo(GUIStyle style, Rect rect)
    {
        // FPS is 1 / deltaTime: 0.016 s shows 62.50 FPS and 16.00 ms, and a deltaTime of 0 gives
        // Infinity.
        string text = "FPS: " + (1.0f / deltaTime).ToString("f2") + " [ " + (deltaTime * 1000.0f).ToString("f2") + " ms ]";
        GUI.Label(rect, text, style);
        // This text has no newline, so it returns 1.
        return text.Split('\n').Length;
    }

    int OutputSystemInfo(GUIStyle style, Rect rect)
    {
        string text = "SystemInfo:";
        text += Environment.NewLine + "OS: " + SystemInfo.operatingSystem;
        text += Environment.NewLine + "CPU: " + SystemInfo.processorType + " [ " + SystemInfo.processorCount + " cores ]";
        text += Environment.NewLine + "GPU: " + SystemInfo.graphicsDeviceName + " [ " + SystemInfo.graphicsDeviceVersion + " ]";
        text += Environment.NewLine + "System MEM: " + SystemInfo.systemMemorySize + " MB";
        text += Environment.NewLine + "System Max Texture Size: " + SystemInfo.maxTextureSize + "";
        text += Environment.NewLine + "Video MEM: " + SystemInfo.graphicsMemorySize + " MB";
        GUI.Label(rect, text, style);

        // Splitting on '\n' counts lines correctly whether Environment.NewLine is "\n" or "\r\n";
        // the result here is 7.
        return text.Split('\n').Length;
    }

    int OutputProfilerInfo(GUIStyle style, Rect rect)
    {
        string text = "Profiler:";
        // Shifting right by 20 divides bytes by 1,048,576 and rounds down, so 52,428,800 bytes
        // shows 50 MB.
        text += Environment.NewLine + "Total Reserved: " + (Profiler.GetTotalReservedMemory() >> 20) + " MB";
        text += Environment.NewLine + "Total Allocated: " + (Profiler.GetTotalAllocatedMemory() >> 20) + " MB";
        text += Environment.NewLine + "Total Unused Reserved: " + (Profiler.GetTotalUnusedReservedMemory() >> 20) + " MB";
        text += Environment.NewLine + "Mono Heap Size: " + (Profiler.GetMonoHeapSize() >> 20) + " MB";
        text += Environment.NewLine + "Mono Used Size: " + (Profiler.GetMonoUsedSize() >> 20) + " MB";
        text += Environment.NewLine + "Used Heap Size: " + (Profiler.usedHeapSize >> 20) + " MB";
        GUI.Label(rect, text, style);

        // Returns 7: the header plus six memory lines.
        return text.Split('\n').Length;
    }

    int OutputScreenInfo(GUIStyle style, Rect rect)
    {
        string text = "ScreenInfo:";
        text += Environment.NewLine + "Resolution: " + Screen.currentResolution + " [ Orientation: " + Screen.orientation + " ]";
        text += Environment.NewLine + "Window Size: " + Screen.width + "X" + Screen.height + ", DPI: " + Screen.dpi.ToString("f0");
        GUI.Label(rect, text, style);

        // Returns 3: the header plus two screen lines.
        return text.Split('\n').Length;
    }
}
