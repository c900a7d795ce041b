// Stand-in for UnityEngine.PlayerPrefs: keys kept in memory and saved as JSON to the file the host names.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path;

		/// <summary>The file the prefs live in between runs; null keeps them in memory only.</summary>
		public static string FilePath
		{
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (path != null && File.Exists(path))
				{
					using var doc = JsonDocument.Parse(File.ReadAllText(path));
					foreach (var p in doc.RootElement.EnumerateObject())
					{
						var v = p.Value;
						string kind = v.GetProperty("t").GetString();
						values[p.Name] = kind == "i" ? v.GetProperty("v").GetInt32() : kind == "f" ? v.GetProperty("v").GetSingle() : (object)v.GetProperty("v").GetString();
					}
				}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			// Without a FilePath nothing is written and the keys last only while the process runs,
			// and nothing here saves on quit, unlike Unity, which writes PlayerPrefs to disk on
			// Save and again when the application quits.
			if (path == null) return;
			var doc = new Dictionary<string, Dictionary<string, object>>();
			foreach (var kv in Values)
				doc[kv.Key] = new Dictionary<string, object> { { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value } };
			File.WriteAllText(path, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
