/*
 * Keeps a key-value store in memory and mirrors it to a remote backend, keyed by the player's
 * web-play id. Initialise starts a repeating coroutine. Each pass, when the network, backend and
 * id are ready, it compares the stored checksum with the server's latest and downloads the whole
 * store on a mismatch. It then uploads the whole store if a setter or Synchronise marked it dirty.
 * Setters and getters touch only the dictionary and the dirty flag, so all network work happens in
 * the loop.
 */
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackendCloudService : CloudServices
{
	//!<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< CONSTANTS AND DATA STRUCTURES <<<<<<<<<<<<<<<<<<<<<<<<<<<
	public const int SYNC_INTERVAL	=	10;

	//!<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< PRIVATE VARIABLES <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
	private bool						_isDataDirty;
	/// <summary>
	/// Checksum of the state last downloaded or uploaded; zero means no state has been seen yet,
	/// which chooses between the external-change and synchronise events.
	/// </summary>
	private long						_checksum;
	private Dictionary<string, object>	_data						= new Dictionary<string, object>();
	private Coroutine					_coroutine;
	
	//!<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< EVENTS <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
	//Backend Service Event Register
	public event InitialiseCompletion			BackendCloudServiceInitialiseEvent			= delegate{};
	public event SynchroniseCompletion			BackendCloudServiceSynchroniseEvent			= delegate{};
	public event KeyValueStoreChangedExternallyResponse	BackendCloudServiceChangeExternallyEvent	= delegate{};

	//!<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< PUBLIC METHODS <<<<<<<<<<<<<<<<<<<<<<<<<<<<
	public override void Initialise()
	{
		if (_coroutine != null) {
            StopCoroutine(_coroutine);
		}

        // Stopping the old coroutine first keeps a repeated Initialise from running two loops side
        // by side.
        _coroutine = StartCoroutine(SyncLoop());
	}

	public override void Synchronise()
	{
		// Only marks the store; the upload happens on a later loop pass once the backend is ready.
		_isDataDirty = true;
	}

    IEnumerator SyncLoop()
    {
		while (true)
		{
			// check if we are ready for sync
			bool ready = BackendManager.isNetworkAvailable && (bool)Backend.instance && Backend.instance.connectionChecked;
	        
	        string stateId = null;
			if (ready && GameController.playerManager) {
	            stateId = GameController.playerManager.webPlayId;
	            // An empty id blocks both download and upload for this pass, though initialisation
	            // below still completes.
	            if (Utils.IsEmpty(stateId)) {
	                ready = false;
	            }
	        }
			if (ready) {
				// check for data from other devices
	            long lastChecksum = 0;
				yield return Backend.instance.GetLatestStateChecksum(stateId, checksum => lastChecksum = checksum).coroutine;
				if (_checksum != lastChecksum) {
					yield return DownloadData(stateId);
					// _checksum still holds the previous value here, so zero means this is the
					// first state fetched.
					if (_checksum != 0) {
						// we've got existing data -> post event
						BackendCloudServiceChangeExternallyEvent(eCloudDataStoreValueChangeReason.SERVER_CHANGE, null);
					} else {
						// no existing data
						BackendCloudServiceSynchroniseEvent(true);
					}
					// Recording the server's checksum means the next pass downloads only if the
					// server state changes again.
					_checksum = lastChecksum;
				}
			}

	        // Raised after the first download attempt so listeners can see any server data, and
	        // raised even when not ready.
	        if (!m_isInitialised)
			{
				m_isInitialised	= true;
				BackendCloudServiceInitialiseEvent(true);
			}

			if (ready && _isDataDirty) {
				// Cleared before the upload so a Set made during the upload marks the store dirty
				// again for the next pass.
				_isDataDirty = false;
	            yield return UploadData(stateId);
				BackendCloudServiceSynchroniseEvent(true);
			}
	        
	        yield return new WaitForSeconds(SYNC_INTERVAL);
		}
    }

	Coroutine DownloadData(string stateId)
	{
		return Backend.instance.DownloadCloudState(stateId, data => {
							_data = DeserializeData(data);
							// The downloaded state replaces the whole dictionary, so the dirty
							// flag is reset to match it.
							_isDataDirty = false;
						}).coroutine;
	}

	Coroutine UploadData(string stateId)
	{
		var data = SerializeData(_data);
		// The returned checksum becomes _checksum, so the next pass treats its own upload as
		// current and does not download it back.
		return Backend.instance.UploadCloudState(stateId, data, checksum => _checksum = checksum).coroutine;
	}

	private byte[] SerializeData(Dictionary<string, object> data)
	{
		using (var writer = ES2Writer.Create(new ES2Settings(ES2Settings.SaveLocation.Auto)))
		{
			writer.Write(data.Count);
			foreach (var kvp in data)
			{
				writer.Write(kvp.Key);
				// A type key goes before each value so DeserializeData can pick the reader; a
				// two-entry store writes 2, then key, type and value twice.
				writer.Write(ES2TypeManager.GetES2Type(kvp.Value.GetType()).key);
				writer.Write(kvp.Value);
			}
			return writer.stream.ReadAllBytes();
		}
	}

	private Dictionary<string, object> DeserializeData(byte[] data)
	{
		var retval = new Dictionary<string, object>();
		using (var reader = ES2Reader.Create(data, new ES2Settings(ES2Settings.SaveLocation.Auto))) {
			// Reads the entries in the same order SerializeData wrote them.
			var total = reader.Read<int>();
			for (int i = 0; i < total; i++) {
				var key = reader.Read<string>();
				var valueType = reader.Read<byte>();
				var value = reader.Read<System.Object>(ES2TypeManager.GetES2Type(valueType));
				retval[key] = value;
			}
		}
		return retval;
	}

    void Set<T>(string key, T value)
    {
		// for complex objects serialize to JSON string
		if (value == null)
		{
			// A missing key already reads back as null.
			_data.Remove(key);
		}
		else if (value is IList || value is IDictionary)
		{
			// Lists and dictionaries are stored as JSON strings, which FromJson parses back for
			// GetList and GetDictionary.
			object jsonValue = JSONUtility.ToJSON(value);
			_data[key] = jsonValue;
		}
		else
		{
			_data[key] = value;
		}
		_isDataDirty = true;
    }

	public override void SetBool(string _key, bool _value)
	{
        Set<bool>(_key, _value);
	}

	public override void SetDouble(string _key, double _value)
	{
        Set<double>(_key, _value);
	}

	public override void SetLong(string _key, long _value)
	{
        Set<long>(_key, _value);
	}

	public override void SetString(string _key, string _value)
	{
        Set<string>(_key, _value);
	}

	public override void SetList(string _key, IList _value)
	{
		Set<IList>(_key, _value);
	}

	public override void SetDictionary(string _key, IDictionary _value)
	{
		Set<IDictionary>(_key, _value);
	}

    T Get<T>(string _key)
    {
        if (_data.ContainsKey(_key))
        {
            return Utils.Cast<T>(_data[_key]);
        }
        // A missing key gives the type's default, for example false for GetBool and 0 for GetLong.
        return default(T);
    }

	T FromJson<T>(string _key) {
        if (_data.ContainsKey(_key))
        {
			object parsed = JSONUtility.FromJSON(_data[_key].ToString());
			// A value that parses to another shape returns null instead of throwing.
			return parsed is T ? (T)parsed : default(T);
		}
		return default(T);
	}

	public override bool GetBool(string _key)
	{
		return Get<bool>(_key);
	}

	public override double GetDouble(string _key)
	{
		return Get<double>(_key);
	}

	public override long GetLong(string _key)
	{
		return Get<long>(_key);
	}

	public override string GetString(string _key)
	{
 		return Get<string>(_key);
	}

	public override IList GetList(string _key)
	{
		return FromJson<IList>(_key);
	}

	public override IDictionary GetDictionary(string _key)
	{
		return FromJson<IDictionary>(_key);
	}

	public override void RemoveKey(string _key)
	{
		// Only an existing key marks the store dirty, so removing an absent key triggers no
		// upload.
		if (_data.ContainsKey(_key)) {
            _data.Remove(_key);
            _isDataDirty = true;
		}
	}

	public override void RemoveAllKeys()
	{
        // Clearing always marks the store dirty, so the empty store is uploaded on the next ready
        // pass.
        _data.Clear();
		_isDataDirty = true;
	}
}
