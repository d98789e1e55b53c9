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
        private static Dictionary<string, string> strings;

        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; }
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
                strings = s?.strings ?? new Dictionary<string, string>();
            }
        }

        private static void Load()
        {
            if (path == null) FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
        }

        /// <summary>A key holds one type at a time: setting it drops a value of the other type.</summary>
        private static void Set<T>(Dictionary<string, T> target, string key, T value)
        {
            ints.Remove(key);
            strings.Remove(key);
            target[key] = value;
            Save();
        }

        private static T Get<T>(Dictionary<string, T> source, string key, T defaultValue)
        {
            return source.TryGetValue(key, out T v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Load(); Set(ints, key, value); }
        public static void SetString(string key, string value) { Load(); Set(strings, key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { Load(); return Get(ints, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { Load(); return Get(strings, key, defaultValue); }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(new Store { ints = ints, strings = strings }, new JsonSerializerOptions { WriteIndented = true });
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
    }
}
