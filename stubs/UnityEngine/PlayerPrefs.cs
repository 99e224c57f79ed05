// Stand-in for the Unity engine's PlayerPrefs: int, float and string values by key, kept in one JSON
// file whose path is the environment variable PLAYERPREFS_PATH (by default "playerprefs.txt" in the
// current directory). The file is read on first use; Save (and quitting) writes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Path;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    Load();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Writes every value to the file, as {"key": {"int": 1}, "other": {"string": "a"}, ...}.</summary>
        public static void Save()
        {
            Dictionary<string, object> values = Values;
            List<string> keys = new List<string>(values.Keys);
            keys.Sort(StringComparer.Ordinal);
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    foreach (string key in keys)
                    {
                        object value = values[key];
                        writer.WriteStartObject(key);
                        if (value is int)
                        {
                            writer.WriteNumber("int", (int)value);
                        }
                        else if (value is float)
                        {
                            writer.WriteNumber("float", (float)value);
                        }
                        else
                        {
                            writer.WriteString("string", (string)value);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllText(s_Path, Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        /// <summary>Forgets the values in memory; the next use reads the file PLAYERPREFS_PATH names then.</summary>
        internal static void Reload()
        {
            s_Values = null;
            s_Path = null;
        }

        static void Load()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            // The path is fixed on first use. A later change to PLAYERPREFS_PATH takes effect only
            // after Reload.
            s_Path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "playerprefs.txt" : path);
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(s_Path))
            {
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(s_Path)))
            {
                foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty typed in entry.Value.EnumerateObject())
                    {
                        if (typed.Name == "int")
                        {
                            s_Values[entry.Name] = typed.Value.GetInt32();
                        }
                        else if (typed.Name == "float")
                        {
                            s_Values[entry.Name] = typed.Value.GetSingle();
                        }
                        else
                        {
                            s_Values[entry.Name] = typed.Value.GetString();
                        }
                    }
                }
            }
        }
    }
}
