/*
 * Draws a smoothed frame time and FPS near the top of the screen through OnGUI.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
	public class SimpleFPSCounter : MonoBehaviour
	{
	    float deltaTime = 0.0f;
	
	
	    void Update()
	    {
	        // Each frame moves the average 10% of the way toward the latest frame time, so steady
	        // 20 ms frames settle near 20 ms (50 fps).
	        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	    }
		
	    void OnGUI()
	    {
	        int w = Screen.width, h = Screen.height;
	
	        GUIStyle style = new GUIStyle();
	
	        Rect rect = new Rect(w / 2 - 100, 0, w / 2, h * 2 / 100);
	        style.alignment = TextAnchor.UpperLeft;
	        // On a 1080-pixel-tall screen, the label box is 21 pixels high and the font size is
	        // 27.
	        style.fontSize = h * 2 / 80;
	        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
	        float msec = deltaTime * 1000.0f;
	        float fps = 1.0f / deltaTime;
	        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	        GUI.Label(rect, text, style);
	    }
	
	}
}
