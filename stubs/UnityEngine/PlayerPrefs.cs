// Stand-in of the Unity engine: PlayerPrefs, small keyed settings kept in a file in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {

	/// <summary>
	/// Int, float and string values by key, read from PlayerPrefs.json in Headless.DataPath on first use and
	/// written back by Save (and on quit). A key holds one kind of value: setting another kind replaces it.
	/// </summary>
	public static class PlayerPrefs {

		private const string FileName = "PlayerPrefs.json";

		private class Store {
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		private static readonly object _lock = new object();
		private static Store _store;
		private static string _loadedFrom;

		private static Store Data {
			get {
				string path = Path.Combine(Headless.DataPath, FileName);
				if (_store == null || _loadedFrom != path) {
					_store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
					_loadedFrom = path;
				}
				return _store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			lock (_lock) {
				int value;
				return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetInt(string key, int value) {
			lock (_lock) {
				DeleteKey(key);
				Data.ints[key] = value;
			}
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			lock (_lock) {
				float value;
				return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetFloat(string key, float value) {
			lock (_lock) {
				DeleteKey(key);
				Data.floats[key] = value;
			}
		}

		public static string GetString(string key, string defaultValue = "") {
			lock (_lock) {
				string value;
				return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetString(string key, string value) {
			lock (_lock) {
				DeleteKey(key);
				Data.strings[key] = value;
			}
		}

		public static bool HasKey(string key) {
			lock (_lock) {
				Store data = Data;
				return data.ints.ContainsKey(key) || data.floats.ContainsKey(key) || data.strings.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key) {
			lock (_lock) {
				Store data = Data;
				data.ints.Remove(key);
				data.floats.Remove(key);
				data.strings.Remove(key);
			}
		}

		public static void DeleteAll() {
			lock (_lock) {
				Store data = Data;
				data.ints.Clear();
				data.floats.Clear();
				data.strings.Clear();
			}
		}

		/// <summary>Writes the values to the file.</summary>
		public static void Save() {
			lock (_lock) {
				Store data = Data;
				Directory.CreateDirectory(Headless.DataPath);
				File.WriteAllText(_loadedFrom, JsonConvert.SerializeObject(data, Formatting.Indented));
			}
		}

		/// <summary>Forgets the values read (the next use reads the file again).</summary>
		internal static void Reset() {
			lock (_lock) {
				_store = null;
				_loadedFrom = null;
			}
		}
	}
}
