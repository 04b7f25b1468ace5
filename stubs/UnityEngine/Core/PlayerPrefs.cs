// Stand-in for Unity's UnityEngine.PlayerPrefs: string values in a JSON file (UNITY_PLAYERPREFS, else in
// the user's application data folder), read on first use and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnityStandIn", "PlayerPrefs.json")
                    : path;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    string path = FilePath;
                    _values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each call rewrites the whole file; Unity's SetString keeps the change in memory and
            // writes to disk only on Save or when the application quits.
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        // The next use reads the file again (a restart).
        internal static void Drop() => _values = null;
    }
}
