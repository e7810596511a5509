// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in <persistentDataPath>/prefs.txt (one
// "type<TAB>key<TAB>value" line each, tabs and line breaks escaped). Every change is written at once.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                    Read();
                return s_values;
            }
        }

        internal static void Reload() => s_values = null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each Set rewrites the whole file at once; Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in Values)
            {
                string type = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
                string value = entry.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : entry.Value.ToString();
                text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }

        static void Read()
        {
            s_values = new Dictionary<string, object>();
            string file = FilePath;
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "f":
                        s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        s_values[key] = value;
                        break;
                }
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    result.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }
}
