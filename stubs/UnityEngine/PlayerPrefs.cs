// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.txt in
// Application.persistentDataPath and written at every change. One line per key: the kind (i or s),
// a tab, the key, a tab, the value; backslash, tab and line breaks are escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> s_Values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    Load();
                return s_Values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        // A key holding another kind of value reads as the default, as in Unity.
        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static string GetString(string key)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Unlike Unity, which keeps changes in memory until PlayerPrefs.Save is called or the
            // application quits normally, this stub rewrites the whole file here on each SetInt
            // and SetString.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Save();
        }

        internal static void EngineReload()
        {
            s_Values = null;
        }

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, FileName);
        }

        private static void Load()
        {
            s_Values = new Dictionary<string, object>();
            string path = FilePath();
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                int number;
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    s_Values[key] = number;
                else if (parts[0] == "s")
                    s_Values[key] = value;
            }
        }

        /// <summary>
        /// In Unity, PlayerPrefs.Save is public and callers use it to flush changes to disk. This
        /// stub has no public Save, so code that calls PlayerPrefs.Save will not compile against
        /// it.
        /// </summary>
        private static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_Values)
            {
                text.Append(pair.Value is int ? "i" : "s").Append('\t')
                    .Append(Escape(pair.Key)).Append('\t')
                    .Append(Escape(pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value)).Append('\n');
            }
            File.WriteAllText(FilePath(), text.ToString(), Encoding.UTF8);
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    result.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return result.ToString();
        }
    }
}
