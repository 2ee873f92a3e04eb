// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): int/float/string keys kept in <data>/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static readonly JsonSerializerOptions opts = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static string storePath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Store Data
		{
			get
			{
				var path = FilePath;
				if (store == null || path != storePath)
				{
					storePath = path;
					try { store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), opts) : null; }
					catch (JsonException) { store = null; }
					store = store ?? new Store();
				}
				return store;
			}
		}
		internal static void Reload() { store = null; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, opts)); }
		public static void DeleteAll() { store = new Store(); storePath = FilePath; Save(); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static bool HasKey(string key) { var d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
		static void Remove(string key) { var d = Data; d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }

		/// <summary>
		/// Each Set removes the key from all three tables and writes the file at once; Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }
	}
}
