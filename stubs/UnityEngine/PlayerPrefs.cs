// Stands in for Unity's UnityEngine.PlayerPrefs: typed key/value settings kept in
// Application.persistentDataPath/PlayerPrefs.json, written on Save and on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> entries;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string[]> Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return entries;
            }
        }

        private static string Get(string key, string type)
        {
            string[] entry;
            if (Entries.TryGetValue(key, out entry) && entry[0] == type)
            {
                return entry[1];
            }
            return null;
        }

        private static void Set(string key, string type, string value)
        {
            Entries[key] = new[] { type, value };
            Save();
        }

        public static bool HasKey(string key)
        {
            return Entries.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Entries.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Entries.Clear();
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? string.Empty);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Reset()
        {
            entries = null;
        }
    }
}
