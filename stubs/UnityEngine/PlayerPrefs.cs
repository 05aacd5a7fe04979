// Plain stand-in for the Unity engine (no rendering, no audio): PlayerPrefs, kept in memory and saved
// to the text file Engine.PrefsPath. File format: a header line, then one key a line:
// "<type>\t<key>\t<value>" with type f (float) or s (string); key and value are escaped
// (\\ \t \n \r) so that any string, JSON and newlines included, round-trips.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string Header = "# PlayerPrefs (plain stand-in for the Unity engine)";

        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        internal static void Clear()
        {
            s_Values.Clear();
        }

        /// <summary>Replaces the prefs in memory by the file's (missing file or null path = empty).</summary>
        internal static void LoadFrom(string path)
        {
            s_Values.Clear();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "f":
                        float f;
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                        {
                            s_Values[key] = f;
                        }
                        break;
                    case "s":
                        s_Values[key] = value;
                        break;
                }
            }
        }

        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 8);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char n = s[++i];
                switch (n)
                {
                    case 't': sb.Append('\t'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    default: sb.Append(n); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>Writes the prefs to Engine.PrefsPath (nothing when it is null).</summary>
        public static void Save()
        {
            // Nothing is written while Engine.PrefsPath is null or empty, so the prefs then live
            // only in memory. Unity writes them to the platform's own store.
            string path = Engine.PrefsPath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            List<string> keys = new List<string>(s_Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            sb.Append(Header).Append('\n');
            foreach (string key in keys)
            {
                object v = s_Values[key];
                string type, text;
                if (v is float)
                {
                    type = "f";
                    text = ((float)v).ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    type = "s";
                    text = (string)v;
                }
                sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        public static bool HasKey(string key)
        {
            return key != null && s_Values.ContainsKey(key);
        }

        public static void SetFloat(string key, float value)
        {
            s_Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }
    }
}
