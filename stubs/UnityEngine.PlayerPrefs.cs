// Stand-in for Unity's PlayerPrefs (UnityEngine): the saved values of the game, kept in a text file
// (one "key<TAB>type<TAB>value" line each) that is written at every change. The file is the one named
// by the PLAYERPREFS_PATH environment variable, else "playerprefs.txt" in the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (char type, string value)> values = new Dictionary<string, (char, string)>();
        static string file;

        public static string DefaultPath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != "" ? p : "playerprefs.txt";

        /// <summary>Reads the saved values from a file, which later changes are written to.</summary>
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3) values[Unescape(parts[0])] = (parts[1][0], Unescape(parts[2]));
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        static void Set(string key, char type, string value)
        {
            values[key] = (type, value);
            if (file == null) Open(DefaultPath);
            var text = new StringBuilder();
            foreach (var kv in values) text.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            File.WriteAllText(file, text.ToString());
        }

        static string Get(string key, char type)
        {
            if (file == null) Open(DefaultPath);
            return values.TryGetValue(key, out var v) && v.type == type ? v.value : null;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
    }
}
