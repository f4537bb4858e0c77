// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value pairs kept in
// persistentDataPath/PlayerPrefs.json, written on every change (so a run that ends without Save keeps them).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{

    public class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            switch (p.Value.Type)
                            {
                                // Tokens of any other JSON type (true, null, arrays, objects) are
                                // skipped, so those keys are gone once the next write rewrites the
                                // file.
                                case JTokenType.Integer: s_values[p.Name] = (int)(long)p.Value; break;
                                case JTokenType.Float: s_values[p.Name] = (float)(double)p.Value; break;
                                case JTokenType.String: s_values[p.Name] = (string)p.Value; break;
                            }
                        }
                    }
                    catch (JsonException e)
                    {
                        Debug.LogWarning($"PlayerPrefs file unreadable, starting empty: {e.Message}");
                    }
                }
                return s_values;
            }
        }

        /// <summary>Forgets the cache; the next access rereads the file (UnityHost.Reset).</summary>
        internal static void ResetCache() => s_values = null;

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values)
            {
                switch (kv.Value)
                {
                    case int i: o[kv.Key] = i; break;
                    // The float is stored as a double, which Json.NET writes with a decimal point
                    // (3f becomes 3.0), so it reloads as Float and GetFloat, not GetInt, still
                    // finds it.
                    case float f: o[kv.Key] = new JValue((double)f); break;
                    case string s: o[kv.Key] = s; break;
                }
            }
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }
}
