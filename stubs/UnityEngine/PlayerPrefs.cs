// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a key-value store kept in one JSON file, StandIn.Engine.PlayerPrefsPath; Save writes it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        internal static string path;
        static Store store = new Store();

        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        // Loads the store kept at that path (empty if there is no file yet, or an empty one).
        internal static void Open(string file)
        {
            path = file;
            string text = file != null && File.Exists(file) ? File.ReadAllText(file) : "";
            store = text.Trim() == "" ? new Store() : JsonSerializer.Deserialize<Store>(text);
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            store.strings.Remove(key);
            store.ints[key] = value;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value)
        {
            store.ints.Remove(key);
            store.strings[key] = value;
        }

        public static void DeleteAll() => store = new Store();

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(store));
        }
    }
}
