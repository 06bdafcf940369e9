// Stand-in for the Unity engine's PlayerPrefs: kept in PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath => Path.Combine(Application.DataRoot, "PlayerPrefs.json");

        // Each value is kept as text with a type mark: "i:", "f:" or "s:".
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return s_Values;
            }
        }

        static string Get(string key, char type)
        {
            lock (typeof(PlayerPrefs))
                return Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;
        }
        static void Set(string key, char type, string value)
        {
            // Each set writes the whole file straight away. Unity instead keeps changes in memory
            // until Save is called or the application quits.
            lock (typeof(PlayerPrefs)) { Values[key] = type + ":" + value; Save(); }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
        public static void Save() { lock (typeof(PlayerPrefs)) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        internal static void Reload() { lock (typeof(PlayerPrefs)) s_Values = null; }
    }
}
