// Stand-in for Unity's PlayerPrefs: keeps values in memory and in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values =>
            _values ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && (v is long || v is int) ? System.Convert.ToInt32(v) : 0;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && (v is double || v is float) ? System.Convert.ToSingle(v) : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }
}
