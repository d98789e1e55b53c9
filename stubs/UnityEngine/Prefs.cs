// Stand-in for UnityEngine's PlayerPrefs (a JSON file) and Resources.Load (files beside the program) (Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Every change is written to the file at once (env PLAYERPREFS_FILE, default playerprefs.json).</summary>
    public static class PlayerPrefs
    {
        private static string path;
        private static Dictionary<string, int> ints;
        private static Dictionary<string, float> floats;
        private static Dictionary<string, string> strings;

        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, float> floats { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        /// <summary>Stand-in extra: the prefs file; setting it reloads from that file.</summary>
        public static string FilePath
        {
            get
            {
                Load();
                return path;
            }
            set
            {
                path = value;
                Store s = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
                ints = s?.ints ?? new Dictionary<string, int>();
                floats = s?.floats ?? new Dictionary<string, float>();
                strings = s?.strings ?? new Dictionary<string, string>();
            }
        }

        private static void Load()
        {
            if (path == null) FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
        }

        private static void Set<T>(Dictionary<string, T> target, string key, T value)
        {
            DeleteKey(key, false);
            target[key] = value;
            Save();
        }

        private static T Get<T>(Dictionary<string, T> source, string key, T defaultValue)
        {
            return source.TryGetValue(key, out T v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Load(); Set(ints, key, value); }
        public static void SetFloat(string key, float value) { Load(); Set(floats, key, value); }
        public static void SetString(string key, string value) { Load(); Set(strings, key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { Load(); return Get(ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { Load(); return Get(floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { Load(); return Get(strings, key, defaultValue); }
        public static bool HasKey(string key) { Load(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
        public static void DeleteKey(string key) { DeleteKey(key, true); }

        private static void DeleteKey(string key, bool save)
        {
            Load();
            ints.Remove(key);
            floats.Remove(key);
            strings.Remove(key);
            if (save) Save();
        }

        public static void DeleteAll()
        {
            Load();
            ints.Clear();
            floats.Clear();
            strings.Clear();
            Save();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(new Store { ints = ints, floats = floats, strings = strings }, new JsonSerializerOptions { WriteIndented = true });
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, json);
            File.Move(tmp, FilePath, true);
        }
    }

    public static class Resources
    {
        /// <summary>Resources/&lt;path&gt;.* beside the program, as a TextAsset; null when there is none.</summary>
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                if (!file.EndsWith(".meta")) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
