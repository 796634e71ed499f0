// Stand-in for UnityEngine.PlayerPrefs: a real key-value store (int, float, string) kept in a JSON file under
// Application.persistentDataPath, read at first use (and again when that folder changes), written on Save()
// and at quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_File;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, FileName);
                // When persistentDataPath points to another folder, the values held in memory are
                // dropped without being saved and the new folder's file is read instead; Unity
                // keeps one store per app and has no such switch.
                if (file != s_File)
                {
                    s_File = file;
                    s_Values.Clear();
                    if (File.Exists(file))
                        foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
                        {
                            var v = (JArray)p.Value;
                            string type = (string)v[0];
                            s_Values[p.Name] = type == "int" ? (int)v[1] : type == "float" ? (float)v[1] : (object)(string)v[1];
                        }
                }
                return s_Values;
            }
        }

        private static void Put(string key, object value) => Values[key] = value;

        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            var json = new JObject();
            foreach (var pair in Values)
                json[pair.Key] = new JArray(pair.Value is int ? "int" : pair.Value is float ? "float" : "string", JToken.FromObject(pair.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, json.ToString());
        }
    }
}
