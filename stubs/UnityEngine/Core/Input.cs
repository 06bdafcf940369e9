// Stand-in for the Unity engine's Input: keys, buttons, axes and the pointer, whose state the host sets (SetKey, SetButton, SetAxis, SetMousePosition, TypeText).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330
    }

    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Prev = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string s_Typed = "", s_TypedNext = "";

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static string inputString => s_Typed;

        public static bool GetKey(KeyCode key) => s_Held.Contains("key:" + key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains("key:" + key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains("key:" + key);
        /// <summary>
        /// A button name that was never set just reads false here; Unity throws for a button not
        /// defined in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => s_Down.Contains("button:" + buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains("button:" + buttonName);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws for an undefined axis; a set
        /// value is returned as is, with no smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out var v) ? v : 0f;

        // The host's side: state set here is seen from the next frame on (Down/Up for that one frame).
        public static void SetKey(KeyCode key, bool held) => Set("key:" + key, held);
        public static void SetButton(string buttonName, bool held) => Set("button:" + buttonName, held);
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void TypeText(string text) => s_TypedNext += text;
        static void Set(string name, bool held) { if (held) s_Held.Add(name); else s_Held.Remove(name); }

        internal static void NextFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var n in s_Held) if (!s_Prev.Contains(n)) s_Down.Add(n);
            foreach (var n in s_Prev) if (!s_Held.Contains(n)) s_Up.Add(n);
            s_Prev.Clear(); s_Prev.UnionWith(s_Held);
            s_Typed = s_TypedNext; s_TypedNext = "";
        }

        internal static void ResetState()
        {
            s_Held.Clear(); s_Prev.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear();
            s_Typed = s_TypedNext = ""; mousePosition = default;
        }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, Social, Search }
}
