// Stands in for UnityEngine.PlayerPrefs: int/float/string keys kept in the JSON file EngineHost.Start names.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefsException : System.Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;
		static bool dirty;

		internal static void Open(string path)
		{
			values.Clear();
			dirty = false;
			file = path;
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonProperty v = default(JsonProperty);
					foreach (JsonProperty x in p.Value.EnumerateObject()) v = x;
					if (v.Name == "i") values[p.Name] = v.Value.GetInt32();
					else if (v.Name == "f") values[p.Name] = v.Value.GetSingle();
					else if (v.Name == "s") values[p.Name] = v.Value.GetString();
				}
			}
		}

		internal static void Flush() { if (dirty) Save(); }

		public static void Save()
		{
			dirty = false;
			if (string.IsNullOrEmpty(file)) return;
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> kv in values)
					{
						w.WriteStartObject(kv.Key);
						if (kv.Value is int i) w.WriteNumber("i", i);
						else if (kv.Value is float f) w.WriteNumber("f", f);
						else w.WriteString("s", (string)kv.Value);
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				string dir = Path.GetDirectoryName(Path.GetFullPath(file));
				if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
				File.WriteAllBytes(file, ms.ToArray());
			}
		}

		static void Set(string key, object value) { values[key] = value; dirty = true; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (values.Remove(key)) dirty = true; }
	}
}
