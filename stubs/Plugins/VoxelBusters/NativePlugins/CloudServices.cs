// Stand-in of the VoxelBusters NativePlugins cloud key-value store: values kept in memory for the process, no cloud behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// The device's cloud key-value store. Here the values stay in this process: Initialise and
	/// Synchronise succeed at once and nothing ever arrives from another device. Subclasses (the
	/// game's backend store) replace the storage and raise their own events.
	/// </summary>
	public class CloudServices : MonoBehaviour
	{
		public delegate void InitialiseCompletion(bool success);

		public delegate void SynchroniseCompletion(bool success);

		public delegate void KeyValueStoreChangedExternallyResponse(eCloudDataStoreValueChangeReason reason, string[] changedKeys);

		public static event InitialiseCompletion KeyValueStoreDidInitialiseEvent;

		public static event SynchroniseCompletion KeyValueStoreDidSynchroniseEvent;

		/// <summary>Raised when another device changes values; never happens on this device.</summary>
		public static event KeyValueStoreChangedExternallyResponse KeyValueStoreDidChangeExternallyEvent;

		protected bool m_isInitialised;

		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public bool IsInitialised()
		{
			return m_isInitialised;
		}

		public virtual void Initialise()
		{
			m_isInitialised = true;
			if (KeyValueStoreDidInitialiseEvent != null) {
				KeyValueStoreDidInitialiseEvent(true);
			}
		}

		/// <summary>
		/// The values are already where they are kept, so a sync always succeeds.
		/// </summary>
		public virtual void Synchronise()
		{
			if (KeyValueStoreDidSynchroniseEvent != null) {
				KeyValueStoreDidSynchroniseEvent(m_isInitialised);
			}
		}

		public virtual void SetBool(string _key, bool _value)
		{
			_values[_key] = _value;
		}

		public virtual void SetDouble(string _key, double _value)
		{
			_values[_key] = _value;
		}

		public virtual void SetLong(string _key, long _value)
		{
			_values[_key] = _value;
		}

		public virtual void SetString(string _key, string _value)
		{
			_values[_key] = _value;
		}

		public virtual void SetList(string _key, IList _value)
		{
			_values[_key] = _value;
		}

		public virtual void SetDictionary(string _key, IDictionary _value)
		{
			_values[_key] = _value;
		}

		/// <summary>A missing key gives false.</summary>
		public virtual bool GetBool(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) && Convert.ToBoolean(value);
		}

		/// <summary>A missing key gives 0.</summary>
		public virtual double GetDouble(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) ? Convert.ToDouble(value) : 0d;
		}

		/// <summary>A missing key gives 0.</summary>
		public virtual long GetLong(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) ? Convert.ToInt64(value) : 0L;
		}

		/// <summary>A missing key gives null.</summary>
		public virtual string GetString(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) && value != null ? value.ToString() : null;
		}

		public virtual IList GetList(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) ? value as IList : null;
		}

		public virtual IDictionary GetDictionary(string _key)
		{
			object value;
			return _values.TryGetValue(_key, out value) ? value as IDictionary : null;
		}

		public virtual void RemoveKey(string _key)
		{
			_values.Remove(_key);
		}

		public virtual void RemoveAllKeys()
		{
			_values.Clear();
		}
	}
}
