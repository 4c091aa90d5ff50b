// Stand-in for UnityEngine.PlayerPrefs (Unity is not here): saved values kept in <Engine.DataFolder>/playerprefs.json,
// read on first use and written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JValue> values;

        private static string FilePath => Path.Combine(Engine.DataFolder, "playerprefs.json");

        private static Dictionary<string, JValue> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JValue>();
                }
                return values;
            }
        }

        internal static void Unload() => values = null;

        // As Unity, a key read as another kind than it was written gives the default.
        private static T Get<T>(string key, T defaultValue, JTokenType kind) =>
            Values.TryGetValue(key, out JValue v) && v.Type == kind ? v.ToObject<T>() : defaultValue;

        private static void Set(string key, JValue value)
        {
            Values[key] = value;
            // Unity keeps changes in memory until Save or quit. Here every change rewrites the
            // whole file at once, so a failing write throws from SetInt, DeleteKey and the other
            // setters.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
