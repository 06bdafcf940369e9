// Stand-in for the Unity player's frame loop: life-cycle messages, Invoke, coroutines, async operations and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> s_Delayed = new List<(Object, float)>();
        static readonly List<Object> s_EndOfFrame = new List<Object>();
        static bool s_QuitRequested;

        class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        /// <summary>Whether the program has asked to quit (Application.Quit) and OnApplicationQuit has been sent.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Application.s_MainThread = Environment.CurrentManagedThreadId;
            Time.Advance(deltaTime);
            Input.NextFrame();
            // Physics steps once per frame with the frame's delta, and no FixedUpdate message is
            // sent; Unity runs physics and FixedUpdate at the fixed timestep, zero or more times
            // per frame.
            Rigidbody.Step(Time.deltaTime);
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                if (Messages.Send(b, "Start", null) is IEnumerator r) b.StartCoroutine(r);
            }
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Messages.Send(b, "Update", null);
            RunInvokes();
            PollOperations();
            foreach (var c in s_Coroutines.ToArray()) c.Step(false);
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Messages.Send(b, "LateUpdate", null);
            foreach (var c in s_Coroutines.ToArray()) c.Step(true);
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (var d in s_Delayed.ToArray())
                if (d.time <= Time.time) { s_Delayed.Remove(d); DestroyNow(d.obj); }
            while (s_EndOfFrame.Count > 0)
            {
                var o = s_EndOfFrame[0];
                s_EndOfFrame.RemoveAt(0);
                DestroyNow(o);
            }
            if (s_QuitRequested && !HasQuit) Quit();
        }

        /// <summary>Runs frames of 1/60 s until the given time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f) Frame();
        }

        /// <summary>Runs frames until done() is true or the time runs out; returns whether done.</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            float end = Time.unscaledTime + timeoutSeconds;
            while (!done())
            {
                if (Time.unscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Sends OnApplicationQuit to every behaviour.</summary>
        public static void Quit()
        {
            HasQuit = true;
            // Only OnApplicationQuit is sent here; when a Unity player quits it then also disables
            // and destroys its objects, which sends OnDisable and OnDestroy.
            foreach (var b in s_Behaviours.ToArray()) if (!b.m_Destroyed) Messages.Send(b, "OnApplicationQuit", null);
        }

        /// <summary>Sends OnApplicationFocus and OnApplicationPause to every active behaviour, as a device pausing or resuming does.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in s_Behaviours.ToArray()) if (b.isActiveAndEnabled) Messages.Send(b, "OnApplicationFocus", !paused);
            foreach (var b in s_Behaviours.ToArray()) if (b.isActiveAndEnabled) Messages.Send(b, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every object and clears the engine's state (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            GameObject.s_All.Clear();
            s_Behaviours.Clear(); s_Coroutines.Clear(); s_Operations.Clear(); s_Invokes.Clear(); s_Delayed.Clear(); s_EndOfFrame.Clear();
            s_QuitRequested = false; HasQuit = false;
            Time.ResetClock();
            Application.s_MainThread = -1;
            Input.ResetState();
            PlayerPrefs.Reload();
            Resources.Forget();
            SceneManagement.SceneManager.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics.aimTarget = null;
            Rigidbody.s_Bodies.Clear();
        }

        internal static void RequestQuit() => s_QuitRequested = true;

        // For a single-mode scene load: destroys every root object not kept by DontDestroyOnLoad.
        internal static void DestroySceneObjects()
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
        }

        internal static void Register(Behaviour b) { if (b is MonoBehaviour mb) s_Behaviours.Add(mb); }
        internal static void Track(AsyncOperation op) { lock (s_Operations) s_Operations.Add(op); }

        static void PollOperations()
        {
            AsyncOperation[] ops;
            lock (s_Operations) ops = s_Operations.ToArray();
            foreach (var op in ops)
            {
                bool done;
                try { done = op.isDone; } catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) lock (s_Operations) s_Operations.Remove(op);
            }
        }

        // Life cycle: called when a component's object becomes active or inactive in the hierarchy, or a behaviour is enabled or disabled.
        internal static void Enable(Component c, bool enable)
        {
            if (!(c is MonoBehaviour b)) return;
            var go = b.gameObject;
            if (enable)
            {
                if (!b.m_Awoken)
                {
                    b.m_Awoken = true;
                    Messages.Send(b, "Awake", null);
                }
                if (b.enabled && go.m_ActiveInHierarchy && !b.m_OnEnableCalled && !b.m_Destroyed)
                {
                    b.m_OnEnableCalled = true;
                    Messages.Send(b, "OnEnable", null);
                }
            }
            else
            {
                if (b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    Messages.Send(b, "OnDisable", null);
                }
                if (!go.m_ActiveInHierarchy) b.StopAllCoroutines();
            }
        }

        internal static void DestroyAtEndOfFrame(Object obj) { if (!s_EndOfFrame.Contains(obj)) s_EndOfFrame.Add(obj); }
        internal static void DestroyLater(Object obj, float time) => s_Delayed.Add((obj, time));

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.m_ActiveInHierarchy)
                {
                    go.m_ActiveSelf = false;
                    go.transform.UpdateActive();
                }
                DestroyTree(go);
                go.transform.parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead."); return; }
                if (c.gameObject.m_ActiveInHierarchy) Enable(c, false);
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
            go.m_Destroyed = true;
            GameObject.s_All.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                CancelInvoke(b, null);
                if (b.m_Awoken) Messages.Send(b, "OnDestroy", null);
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        // Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => s_Invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || i.due > Time.time) continue;
                if (i.repeat > 0f) i.due += i.repeat; else s_Invokes.Remove(i);
                if (!i.owner.m_Destroyed) Messages.Send(i.owner, i.method, null);
            }
        }
    }

    // Sends a message to a behaviour by calling its method of that name, public or private, as the engine does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Lookup(Type type, string name)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                         .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_Cache[(type, name)] = m;
                return m;
            }
        }

        internal static object Send(MonoBehaviour target, string name, object value)
        {
            var m = Lookup(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            try
            {
                return m.Invoke(target, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
        }
    }
}
