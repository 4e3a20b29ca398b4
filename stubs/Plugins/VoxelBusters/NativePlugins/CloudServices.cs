// Stand-in of the VoxelBusters NativePlugins cloud key-value store: the cloud is a file in a folder a setting names (StorageFolder), so devices (data folders) sharing the folder share the values; without the setting the device has no cloud.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// The device's cloud key-value store. The cloud here is a file in StorageFolder: Initialise reads
	/// it, Synchronise writes this device's changes into it and takes the other values from it.
	/// Without a StorageFolder the device has no cloud account: Initialise and Synchronise fail.
	/// Subclasses (the game's backend store) replace the storage and raise their own events.
	/// </summary>
	public class CloudServices : MonoBehaviour
	{
		/// <summary>The file in StorageFolder that stands for the cloud.</summary>
		public const string FILE_NAME = "cloud-key-values.json";

		public delegate void InitialiseCompletion(bool success);

		public delegate void SynchroniseCompletion(bool success);

		public delegate void KeyValueStoreChangedExternallyResponse(eCloudDataStoreValueChangeReason reason, string[] changedKeys);

		public static event InitialiseCompletion KeyValueStoreDidInitialiseEvent;

		public static event SynchroniseCompletion KeyValueStoreDidSynchroniseEvent;

		/// <summary>Raised when another device changes values; never raised here (values from others arrive at a sync).</summary>
		public static event KeyValueStoreChangedExternallyResponse KeyValueStoreDidChangeExternallyEvent;

		/// <summary>Stand-in setting (not the plugin's API): the folder of the cloud's file; null: no cloud.</summary>
		public static string StorageFolder { get; set; }

		protected bool m_isInitialised;

		private Dictionary<string, JToken> _values = new Dictionary<string, JToken>();

		/// <summary>Keys set or removed on this device since the last sync.</summary>
		private readonly HashSet<string> _changed = new HashSet<string>();

		private static string filePath {
			get { return Path.Combine(StorageFolder, FILE_NAME); }
		}

		public bool IsInitialised()
		{
			return m_isInitialised;
		}

		/// <summary>Reads the cloud's values; this device's unsynced changes stay on top.</summary>
		public virtual void Initialise()
		{
			if (StorageFolder == null) {
				if (KeyValueStoreDidInitialiseEvent != null) {
					KeyValueStoreDidInitialiseEvent(false);
				}
				return;
			}
			Dictionary<string, JToken> cloud = ReadCloud();
			foreach (string key in _changed) {
				cloud.Remove(key);
				if (_values.ContainsKey(key)) {
					cloud[key] = _values[key];
				}
			}
			_values = cloud;
			m_isInitialised = true;
			if (KeyValueStoreDidInitialiseEvent != null) {
				KeyValueStoreDidInitialiseEvent(true);
			}
		}

		/// <summary>
		/// Writes this device's changes into the cloud's file and takes the other devices' values from
		/// it. Fails before Initialise.
		/// </summary>
		public virtual void Synchronise()
		{
			if (m_isInitialised) {
				Dictionary<string, JToken> cloud = ReadCloud();
				foreach (string key in _changed) {
					cloud.Remove(key);
					if (_values.ContainsKey(key)) {
						cloud[key] = _values[key];
					}
				}
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
				string temporary = filePath + ".tmp";
				File.WriteAllText(temporary, JsonConvert.SerializeObject(cloud));
				if (File.Exists(filePath)) {
					File.Replace(temporary, filePath, null);
				} else {
					File.Move(temporary, filePath);
				}
				_values = cloud;
				_changed.Clear();
			}
			if (KeyValueStoreDidSynchroniseEvent != null) {
				KeyValueStoreDidSynchroniseEvent(m_isInitialised);
			}
		}

		private static Dictionary<string, JToken> ReadCloud()
		{
			if (!File.Exists(filePath)) {
				return new Dictionary<string, JToken>();
			}
			return JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(filePath),
				new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new Dictionary<string, JToken>();
		}

		private void Set(string _key, object _value)
		{
			_values[_key] = _value == null ? JValue.CreateNull() : JToken.FromObject(_value);
			_changed.Add(_key);
		}

		private JToken Get(string _key)
		{
			JToken value;
			return _values.TryGetValue(_key, out value) && value.Type != JTokenType.Null ? value : null;
		}

		public virtual void SetBool(string _key, bool _value)
		{
			Set(_key, _value);
		}

		public virtual void SetDouble(string _key, double _value)
		{
			Set(_key, _value);
		}

		public virtual void SetLong(string _key, long _value)
		{
			Set(_key, _value);
		}

		public virtual void SetString(string _key, string _value)
		{
			Set(_key, _value);
		}

		public virtual void SetList(string _key, IList _value)
		{
			Set(_key, _value);
		}

		public virtual void SetDictionary(string _key, IDictionary _value)
		{
			Set(_key, _value);
		}

		/// <summary>A missing key gives false.</summary>
		public virtual bool GetBool(string _key)
		{
			JToken value = Get(_key);
			return value != null && value.ToObject<bool>();
		}

		/// <summary>A missing key gives 0.</summary>
		public virtual double GetDouble(string _key)
		{
			JToken value = Get(_key);
			return value != null ? value.ToObject<double>() : 0d;
		}

		/// <summary>A missing key gives 0.</summary>
		public virtual long GetLong(string _key)
		{
			JToken value = Get(_key);
			return value != null ? value.ToObject<long>() : 0L;
		}

		/// <summary>A missing key gives null.</summary>
		public virtual string GetString(string _key)
		{
			JToken value = Get(_key);
			return value != null ? value.ToString() : null;
		}

		public virtual IList GetList(string _key)
		{
			return Get(_key) is JArray array ? array.ToObject<List<object>>() : null;
		}

		public virtual IDictionary GetDictionary(string _key)
		{
			return Get(_key) is JObject map ? map.ToObject<Dictionary<string, object>>() : null;
		}

		public virtual void RemoveKey(string _key)
		{
			_values.Remove(_key);
			_changed.Add(_key);
		}

		public virtual void RemoveAllKeys()
		{
			_changed.UnionWith(_values.Keys);
			_values.Clear();
		}
	}
}
