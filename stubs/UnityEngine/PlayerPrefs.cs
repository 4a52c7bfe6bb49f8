// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here).
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the values in a JSON file ({"int":{..},"float":{..},"string":{..}}) at PLAYERPREFS_PATH,
	/// or playerprefs.json in the working directory. Read at first use, written on every change and
	/// on Save, so a later run finds them.
	/// </summary>
	public static class PlayerPrefs
	{
		static string _path;
		static Dictionary<string, int> _ints;
		static Dictionary<string, float> _floats;
		static Dictionary<string, string> _strings;

		/// <summary>Drops the cache; the file is read again at the next use (Engine.Reset).</summary>
		internal static void Reset()
		{
			_path = null;
			_ints = null;
			_floats = null;
			_strings = null;
		}

		static void Load()
		{
			if (_ints != null)
				return;
			_path = System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			if (string.IsNullOrEmpty(_path))
				_path = "playerprefs.json";
			_ints = new Dictionary<string, int>();
			_floats = new Dictionary<string, float>();
			_strings = new Dictionary<string, string>();
			if (!System.IO.File.Exists(_path))
				return;
			using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(_path))) {
				JsonElement section;
				if (doc.RootElement.TryGetProperty("int", out section)) {
					foreach (JsonProperty p in section.EnumerateObject())
						_ints[p.Name] = p.Value.GetInt32();
				}
				if (doc.RootElement.TryGetProperty("float", out section)) {
					foreach (JsonProperty p in section.EnumerateObject())
						_floats[p.Name] = p.Value.GetSingle();
				}
				if (doc.RootElement.TryGetProperty("string", out section)) {
					foreach (JsonProperty p in section.EnumerateObject())
						_strings[p.Name] = p.Value.GetString();
				}
			}
		}

		public static void Save()
		{
			Load();
			Dictionary<string, object> all = new Dictionary<string, object>();
			all["int"] = _ints;
			all["float"] = _floats;
			all["string"] = _strings;
			System.IO.File.WriteAllText(_path, JsonSerializer.Serialize(all));
		}

		/// <summary>A key holds one value: setting it under one type removes it under the others.</summary>
		static void Remove(string key)
		{
			_ints.Remove(key);
			_floats.Remove(key);
			_strings.Remove(key);
		}

		public static void SetString(string key, string value)
		{
			Load();
			Remove(key);
			_strings[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			Load();
			string value;
			return _strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			Load();
			return _ints.ContainsKey(key) || _floats.ContainsKey(key) || _strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Load();
			Remove(key);
			Save();
		}
	}
}
