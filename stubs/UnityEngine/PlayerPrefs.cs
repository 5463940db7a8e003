// Stand-in for UnityEngine.PlayerPrefs: int/float/string settings kept in <DataFolder>/PlayerPrefs.json;
// Save writes the file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored with its kind: "i" int, "f" float, "s" string.
        static Dictionary<string, KeyValuePair<string, string>> s_Values;

        static string FilePath => Path.Combine(EngineLoop.DataFolder, "PlayerPrefs.json");

        /// <summary>
        /// The engine's PlayerPrefs has no such member. It drops the cached values, so the next
        /// read or write loads them again from the file, and any change that Save has not yet
        /// written is lost.
        /// </summary>
        internal static void Forget() { s_Values = null; }

        static Dictionary<string, KeyValuePair<string, string>> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, KeyValuePair<string, string>>();
                if (File.Exists(FilePath))
                {
                    Dictionary<string, string[]> stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
                    foreach (KeyValuePair<string, string[]> pair in stored)
                        s_Values[pair.Key] = new KeyValuePair<string, string>(pair.Value[0], pair.Value[1]);
                }
                return s_Values;
            }
        }

        static string Get(string key, string kind)
        {
            KeyValuePair<string, string> value;
            return Values.TryGetValue(key, out value) && value.Key == kind ? value.Value : null;
        }

        static void Set(string key, string kind, string value)
        {
            Values[key] = new KeyValuePair<string, string>(kind, value);
        }

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "i");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f");
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "s") ?? defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Dictionary<string, string[]> stored = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, KeyValuePair<string, string>> pair in Values)
                stored[pair.Key] = new[] { pair.Value.Key, pair.Value.Value };
            Directory.CreateDirectory(EngineLoop.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }
    }
}
