/*
 * Wraps an ES2Reader for loading saved state: the first int in the stream is the state version,
 * followed from version 1263 on by a game version number. ReadAfterVersion, IgnoreBetweenVersions
 * and CanRead let older states, which lack later fields, load with defaults and stay aligned.
 */
using System;
using System.IO;

public class StateReader: IDisposable
{
	private int _stateVersion;

	private int _currentVersion;

	private int _gameVersion;

	private int _currentGameVersion;

	private ES2Reader _reader;

	public StateReader(ES2Reader reader)
	{
		_stateVersion = reader.Read<int>();
		_currentVersion = Utils.GetCurrentStateVersion ();
		_reader = reader;
		// _reader must be assigned first, since ReadAfterVersion reads through the reader
		// property; states before 1263 store no game version and get _currentVersion instead.
		_gameVersion = ReadAfterVersion (1263, _currentVersion);
		_currentGameVersion = GameController.GetVersionNumber ();
	}

	public static StateReader Create(string identifier, ES2Settings settings) {
		return new StateReader (ES2Reader.Create (identifier, settings));
	}

	public static StateReader Create(byte[] data, ES2Settings settings) {
		// This changes the settings object the caller passed in.
		settings.saveLocation = ES2Settings.SaveLocation.Memory; // need to set this, if you want to read from data
		return new StateReader(ES2Reader.Create (data, settings));
	}

	/// <summary>
	/// Starts with an empty handler, so OnBeforeStateRead needs no null check.
	/// </summary>
	public event Action<object> onBeforeStateRead = obj => {};

	public void OnBeforeStateRead(object obj) {
		onBeforeStateRead (obj);
	}
		
	public void IgnoreAfterVersion<T>(int versionNumber) {
		IgnoreBetweenVersions<T>(0, versionNumber);
	}

	public void IgnoreBetweenVersions<T>(int versionAdded, int versionRemoved) {
		// A value present from versionAdded up to but not including versionRemoved is read and
		// discarded to keep later reads aligned; with 1000 and 1200, state 1100 consumes it and
		// 1200 does not.
		if (_stateVersion < versionRemoved && _stateVersion >= versionAdded) {
			T skippedValue = _reader.Read<T> ();
			UnityEngine.Debug.LogFormat ("Value consumed {0} from version {1}", skippedValue, _stateVersion);
		}
	}

	public T ReadAfterVersion<T> (int versionNumber, T defaultValue = default(T))
	{
		if (_stateVersion >= versionNumber) {
			return reader.Read<T> ();
		} else {
			return defaultValue;
		}
	}

	public T Read<T>() {
		return _reader.Read<T> ();
	}

	public bool CanRead(int versionNumber) {
		return _stateVersion >= versionNumber;
	}

	public void Dispose() {
		_reader.Dispose ();
	}

	public int stateVersion {
		get { return _stateVersion; }
	}

	public bool isPreviousStateVersion {
		get { return _stateVersion < _currentVersion; }
	}

	public bool isPreviousGameVersion {
		get { return _gameVersion < _currentGameVersion; }
	}

	public ES2Reader reader {
		get { return _reader; }
	}
}
