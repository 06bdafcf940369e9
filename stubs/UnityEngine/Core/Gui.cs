// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUISkin): styles hold their settings; nothing is drawn.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle textArea { get; set; } = new GUIStyle();
    }

    public class GUI
    {
        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static string TextArea(Rect position, string text) => text;
    }
}
