// Stand-in for the engine's UnityEngine.SceneManagement: a scene name loads as an empty scene and raises the scene events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;

        public string name => SceneManager.NameOf(m_Handle);
    }

    /// <summary>
    /// Keeps the list of loaded scenes (names only: no scene content is written). As in a player, the launch
    /// scene is loaded and active from the start; here it has an empty name. Loads finish on the next frame
    /// (async) or at once (LoadScene).
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static readonly List<int> s_Loaded = new List<int>();
        static int s_NextHandle;
        static int s_Active = CreateScene("").m_Handle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) => s_Names.TryGetValue(handle, out var n) ? n : null;

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene() => new Scene { m_Handle = s_Active };
        public static Scene GetSceneAt(int index) => new Scene { m_Handle = s_Loaded[index] };

        public static bool SetActiveScene(Scene scene)
        {
            if (!s_Loaded.Contains(scene.m_Handle)) return false;
            if (scene.m_Handle == s_Active) return true;
            var previous = GetActiveScene();
            s_Active = scene.m_Handle;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        /// <summary>An empty scene of that name, loaded beside the others.</summary>
        static Scene CreateScene(string sceneName)
        {
            var scene = new Scene { m_Handle = ++s_NextHandle };
            s_Names[scene.m_Handle] = sceneName;
            s_Loaded.Add(scene.m_Handle);
            return scene;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new SceneOperation(() => Load(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            int handle = s_Loaded.Find(h => s_Names[h] == sceneName);
            if (handle == 0) return null;
            return new SceneOperation(() => Unload(handle));
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in s_Loaded.ToArray()) Unload(h, true);
                EngineLoop.DestroySceneObjects();
            }
            var scene = CreateScene(sceneName);
            sceneLoaded?.Invoke(scene, mode);
            if (mode == LoadSceneMode.Single) SetActiveScene(scene);
        }

        static void Unload(int handle, bool replacing = false)
        {
            if (!s_Loaded.Remove(handle)) return;
            if (handle == s_Active)
            {
                // The engine activates another loaded scene when the active one goes away.
                var previous = GetActiveScene();
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : 0;
                if (!replacing && s_Active != 0) activeSceneChanged?.Invoke(previous, GetActiveScene());
            }
            sceneUnloaded?.Invoke(new Scene { m_Handle = handle });
        }

        /// <summary>Back to the launch scene alone, with no listeners (EngineLoop.Reset).</summary>
        internal static void Reset()
        {
            s_Names.Clear();
            s_Loaded.Clear();
            s_Active = CreateScene("").m_Handle;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        /// <summary>A scene load or unload that takes effect on the next frame.</summary>
        sealed class SceneOperation : AsyncOperation
        {
            Action m_Work;
            readonly int m_Frame = Time.frameCount;

            public SceneOperation(Action work) { m_Work = work; }

            protected internal override void Poll()
            {
                if (m_Work == null || Time.frameCount == m_Frame) return;
                var work = m_Work;
                m_Work = null;
                work();
                Complete();
            }
        }
    }
}
