// Stand-in for the Unity engine's Resources: text assets from src/Resources (ENGINE_RESOURCES_DIR), blank placeholders for everything not on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", "" };
        static string s_Dir;

        /// <summary>The folder assets load from: ENGINE_RESOURCES_DIR, else src/Resources found above the current directory or the program's folder.</summary>
        public static string Folder => s_Dir ??= FindFolder();

        static string FindFolder()
        {
            var env = Environment.GetEnvironmentVariable("ENGINE_RESOURCES_DIR");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return Path.Combine(d.FullName, "src", "Resources");
            return null;
        }

        static string FindText(string path)
        {
            if (Folder == null) return null;
            var full = Path.Combine(Folder, path);
            return s_TextExtensions.Select(e => full + e).FirstOrDefault(File.Exists);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((path, type), out var cached) && cached != null) return cached;
                var asset = Make(path, type);
                s_Cache[(path, type)] = asset;
                return asset;
            }
        }

        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = FindText(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                // When the asset is missing, this stub returns an empty TextAsset here, or further
                // down a placeholder prefab, component or blank asset. Unity's Resources.Load
                // returns null for a path that has no asset.
                if (type == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return PlaceholderObjects.CreatePrefab(name);
            if (typeof(Component).IsAssignableFrom(type)) return PlaceholderObjects.CreatePrefab(name).GetComponent(type);
            return PlaceholderObjects.BlankAsset(type, name);
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

        internal static void Forget() { lock (s_Cache) { s_Cache.Clear(); s_Dir = null; } }

        /// <summary>
        /// This finishes at once and frees nothing, not even the cache. Unity unloads assets that
        /// are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static T GetBuiltinResource<T>(string path) where T : Object => (T)Load("builtin:" + path, typeof(T));
    }
}
