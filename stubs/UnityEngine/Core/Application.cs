// Stand-in for the Unity engine's Application: the editor play mode's platform, the data folder's paths, log events and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        // The thread that runs the frame loop; logMessageReceived hears only what is logged there.
        internal static int s_MainThread = -1;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            if (s_MainThread < 0 || s_MainThread == Environment.CurrentManagedThreadId) logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>The folder all of the program's paths lie under: ENGINE_DATA_DIR, else EngineData in the current directory.</summary>
        public static string DataRoot => Dir(Environment.GetEnvironmentVariable("ENGINE_DATA_DIR") is string d && d.Length > 0 ? d : Path.Combine(Directory.GetCurrentDirectory(), "EngineData"));
        static string Dir(string path) { Directory.CreateDirectory(path); return Path.GetFullPath(path).TrimEnd('/'); }

        public static string dataPath => Dir(Path.Combine(DataRoot, "Assets"));
        public static string streamingAssetsPath => Dir(Path.Combine(DataRoot, "Assets", "StreamingAssets"));
        public static string persistentDataPath => Dir(Path.Combine(DataRoot, "persistent"));

        public static bool isEditor => true;
        public static bool isMobilePlatform => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static string identifier => "com.standin.player";
        public static string version => "1.0";
        /// <summary>What the network looks like to the program; the host or a test may change it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() => EngineLoop.RequestQuit();
        public static void Quit(int exitCode) => EngineLoop.RequestQuit();
    }
}
