// Stand-in for UnityEngine's PlayerPrefs: ints, floats and strings kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> s_Ints;
        private static Dictionary<string, float> s_Floats;
        private static Dictionary<string, string> s_Strings;
        private static string s_LoadedFrom;

        internal static void Reset() { s_Ints = null; s_Floats = null; s_Strings = null; s_LoadedFrom = null; }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static void Ensure()
        {
            string file = FilePath;
            if (s_Ints != null && s_LoadedFrom == file) return;
            s_LoadedFrom = file;
            s_Ints = new Dictionary<string, int>();
            s_Floats = new Dictionary<string, float>();
            s_Strings = new Dictionary<string, string>();
            if (!File.Exists(file)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("ints", out JsonElement ints))
                    foreach (var p in ints.EnumerateObject()) s_Ints[p.Name] = p.Value.GetInt32();
                if (root.TryGetProperty("floats", out JsonElement floats))
                    foreach (var p in floats.EnumerateObject()) s_Floats[p.Name] = (float)p.Value.GetDouble();
                if (root.TryGetProperty("strings", out JsonElement strings))
                    foreach (var p in strings.EnumerateObject()) s_Strings[p.Name] = p.Value.GetString();
            }
        }

        // Written through on every change, so nothing is lost when the program ends.
        public static void Save()
        {
            Ensure();
            var data = new Dictionary<string, object> { ["ints"] = new SortedDictionary<string, int>(s_Ints), ["floats"] = new SortedDictionary<string, float>(s_Floats), ["strings"] = new SortedDictionary<string, string>(s_Strings) };
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static void Clear(string key) { s_Ints.Remove(key); s_Floats.Remove(key); s_Strings.Remove(key); }

        public static void SetInt(string key, int value) { Ensure(); Clear(key); s_Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Ensure(); Clear(key); s_Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Ensure(); Clear(key); s_Strings[key] = value ?? string.Empty; Save(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { Ensure(); return s_Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { Ensure(); return s_Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) { Ensure(); return s_Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { Ensure(); return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Ensure(); Clear(key); Save(); }
        public static void DeleteAll() { Ensure(); s_Ints.Clear(); s_Floats.Clear(); s_Strings.Clear(); Save(); }
    }
}
