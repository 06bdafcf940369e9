// Stand-in for the Unity player: builds the launch scene's objects, runs the frame loop in real time and reads input commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Video;

namespace Player
{
    /// <summary>
    /// The launch scene holds three objects: "3DPart" (the root reference and its layers), the splash
    /// with its video player, and "Entry" (set to the splash). The host builds them, then runs frames
    /// at 60 per second and between frames carries out the commands read from standard input.
    /// </summary>
    public static class Host
    {
        const float FrameSeconds = 1f / 60f;
        static readonly BlockingCollection<string> s_Commands = new BlockingCollection<string>();

        public static int Main(string[] args)
        {
            // Every server the program calls goes to the server stand-in; one is started here
            // unless the setting already names one.
            Standin.StandinServer server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_SERVER_URL")))
            {
                server = new Standin.StandinServer();
                SetSetting("STANDIN_SERVER_URL", server.Url);
            }
            Say("server stand-in at " + Environment.GetEnvironmentVariable("STANDIN_SERVER_URL"));

            if (!BuildLaunchScene())
            {
                server?.Dispose();
                return 1;
            }
            new Thread(ReadInput) { IsBackground = true, Name = "stdin" }.Start();
            RunCommands();
            if (!EngineLoop.HasQuit) EngineLoop.Quit();
            server?.Dispose();
            Say("quit");
            return 0;
        }

        /// <summary>
        /// The objects that the launch scene holds, with the serialized fields it sets. Like the
        /// player reading a scene, the host names the program's scripts by type name; it returns
        /// false when a script is not in the build.
        /// </summary>
        public static bool BuildLaunchScene()
        {
            var missing = new[] { RootReference, AlignCanvas, LayerMaskScript, Splash, EntryScript }.Where(n => Script(n) == null).ToArray();
            if (missing.Length > 0)
            {
                Say("the launch scene's scripts are not in the program's build: " + string.Join(", ", missing));
                return false;
            }

            var part = new GameObject("3DPart");
            part.SetActive(false);
            var root = part.AddComponent(Script(RootReference));
            Set(root, "m3DPartRoot", part.transform);
            var align = Child(part.transform, "WorldspaceUIAlignCanvas");
            align.gameObject.AddComponent(Script(AlignCanvas));
            Set(root, "mWorldspaceUIAlignCanvas", align);
            var worldspace = Child(align, "WorldspaceUI");
            Set(root, "mWorldspaceUI", worldspace);
            Set(root, "mUIWidgetLayer", Child(worldspace, "UIWidgetLayer"));
            Set(root, "popLayer", Child(worldspace, "PopLayer"));
            Set(root, "dialogLayer", Child(worldspace, "DialogLayer"));
            var layerMask = Child(worldspace, "LayerMask");
            Child(layerMask, "MaskImage").gameObject.AddComponent<UnityEngine.UI.Image>();
            Set(root, "layerMask", layerMask.gameObject.AddComponent(Script(LayerMaskScript)));
            var disable = Child(part.transform, "DisableLayer");
            disable.gameObject.SetActive(false);
            Set(root, "disableLayer", disable);
            part.SetActive(true);

            var splash = new GameObject("StartUpLOGO");
            splash.SetActive(false);
            var logo = splash.AddComponent(Script(Splash));
            var splashVideo = splash.AddComponent<VideoPlayer>();
            splashVideo.clip = new VideoClip(); // the scene's splash clip is art: a blank one
            Set(logo, "m_videoPlayer", splashVideo);

            var entry = new GameObject("Entry");
            entry.SetActive(false);
            Set(entry.AddComponent(Script(EntryScript)), "m_startUpLOGO", logo);

            splash.SetActive(true);
            entry.SetActive(true);
            return true;
        }

        const string RootReference = "ValleTra.YKRootReference";
        const string AlignCanvas = "ValleTra.GALDELOR.worldspaceUIAlignCanvas";
        const string LayerMaskScript = "ValleTra.Utils.UILayerMask";
        const string Splash = "ValleTra.StartUpLOGO";
        const string EntryScript = "ValleTra.Entry";

        /// <summary>Sets an environment variable for this process and for the native stand-ins, which read the C environment.</summary>
        public static void SetSetting(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
            setenv(name, value, 1);
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        static Type Script(string name)
        {
            return Type.GetType(name + ", Assembly-CSharp");
        }

        static void Set(Component c, string field, object value)
        {
            var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(c, value);
        }

        static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) s_Commands.Add(line);
            s_Commands.Add("quit");
        }

        /// <summary>Frames run in real time; a command is taken between two frames.</summary>
        static void RunCommands()
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            double waitUntil = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                if (now >= waitUntil && s_Commands.TryTake(out var line))
                {
                    var (cmd, arg) = Split(line);
                    if (cmd == "quit") return;
                    if (cmd == "wait") waitUntil = now + ParseSeconds(arg);
                    else Do(cmd, arg);
                }
                now = clock.Elapsed.TotalSeconds;
                if (now - last < FrameSeconds)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds - (now - last)));
                    now = clock.Elapsed.TotalSeconds;
                }
                // A slow frame is not made up with many short ones: the program sees the real gap.
                EngineLoop.Frame((float)Math.Min(now - last, 0.25));
                last = now;
                if (EngineLoop.HasQuit) return; // the program quit (Application.Quit)
            }
        }

        static (string, string) Split(string line)
        {
            line = line.Trim();
            int i = line.IndexOf(' ');
            return i < 0 ? (line, "") : (line.Substring(0, i), line.Substring(i + 1).Trim());
        }

        static float ParseSeconds(string arg)
        {
            return float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1f;
        }

        public static void Do(string cmd, string arg)
        {
            switch (cmd)
            {
                case "": break;
                case "dump": Dump(arg); break;
                case "aim": Aim(arg); break;
                case "press": Press(() => Input.SetButton(arg, true), () => Input.SetButton(arg, false)); break;
                case "click":
                    if (Aim(arg)) Press(() => Input.SetButton("Fire1", true), () => Input.SetButton("Fire1", false));
                    break;
                case "key":
                    if (Enum.TryParse<KeyCode>(arg, true, out var key)) Press(() => Input.SetKey(key, true), () => Input.SetKey(key, false));
                    else Say("unknown key " + arg);
                    break;
                case "type": Input.TypeText(arg); break;
                default: Say("unknown command " + cmd); break;
            }
        }

        /// <summary>Held for one frame, released on the next.</summary>
        static void Press(Action down, Action up)
        {
            down();
            EngineLoop.Frame(FrameSeconds);
            up();
        }

        static bool Aim(string path)
        {
            var go = FindPath(path);
            if (go == null) { Say("no active object " + path); return false; }
            Physics.aimTarget = go;
            Say("aim " + PathOf(go.transform));
            return true;
        }

        static IEnumerable<Transform> Roots()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        }

        /// <summary>A path is names from a root down, split by '/'; the first active match wins.</summary>
        public static GameObject FindPath(string path)
        {
            var names = path.Trim('/').Split('/');
            IEnumerable<Transform> level = Roots();
            Transform found = null;
            foreach (var name in names)
            {
                found = level.FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
                if (found == null) return null;
                level = Children(found);
            }
            return found?.gameObject;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active hierarchy (under path, or all of it): names, component names, texts.</summary>
        public static void Dump(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) foreach (var r in Roots()) Dump(r, 0, sb);
            else
            {
                var go = FindPath(path);
                if (go == null) { Say("no active object " + path); return; }
                Dump(go.transform, 0, sb);
            }
            Console.Out.Write(sb.ToString());
            Console.Out.Flush();
        }

        static void Dump(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            var parts = new List<string>();
            foreach (var c in t.GetComponents<Component>())
            {
                if (c == null || c is Transform) continue;
                string text = TextOf(c);
                parts.Add(text == null ? c.GetType().Name : c.GetType().Name + " \"" + text + "\"");
            }
            if (parts.Count > 0) sb.Append(" [").Append(string.Join(", ", parts)).Append(']');
            sb.Append('\n');
            foreach (var child in Children(t)) Dump(child, depth + 1, sb);
        }

        /// <summary>The text a component shows, when it has a text property.</summary>
        static string TextOf(Component c)
        {
            var p = c.GetType().GetProperty("text", typeof(string));
            if (p == null || p.GetIndexParameters().Length > 0) return null;
            try { return ((string)p.GetValue(c))?.Replace("\n", "\\n"); }
            catch (Exception) { return null; }
        }

        static void Say(string msg)
        {
            Console.Out.WriteLine("[host] " + msg);
            Console.Out.Flush();
        }
    }
}
