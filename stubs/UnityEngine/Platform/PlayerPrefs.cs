// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): typed values kept in memory, loaded
// from <DataFolder>/PlayerPrefs.json on first use and written back on every change and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(StandInEngine.DataFolder, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = Read();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every Set writes the whole file to disk at once, whereas Unity keeps changes in
            // memory and writes them only on Save or when the application quits.
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            using (FileStream stream = File.Create(FilePath))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    // Each key is stored as a small object with one property, named int or string,
                    // that holds its value, which is how Read tells the two types apart when
                    // loading.
                    writer.WriteStartObject(pair.Key);
                    if (pair.Value is int)
                    {
                        writer.WriteNumber("int", (int)pair.Value);
                    }
                    else
                    {
                        writer.WriteString("string", (string)pair.Value);
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
                {
                    foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                    {
                        foreach (JsonProperty typed in entry.Value.EnumerateObject())
                        {
                            if (typed.Name == "int")
                            {
                                values[entry.Name] = typed.Value.GetInt32();
                            }
                            else
                            {
                                values[entry.Name] = typed.Value.GetString();
                            }
                        }
                    }
                }
            }
            catch (JsonException exception)
            {
                Debug.LogWarning("PlayerPrefs: unreadable file ignored: " + exception.Message);
            }
            return values;
        }
    }
}
