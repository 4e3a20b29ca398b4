/*
 * Describes one save slot: the names of its map, controllers, transient and metadata files, the
 * directory they live in, and an in-memory byte buffer for each. Full paths, plus sibling paths
 * ending in .tmp and .backup, are built from a name and the directory, and each comes back null
 * when its name is null. The shorter constructors fill in the default transient and metadata names
 * from GameSerializer and the directory from Utils.GetSafePersistentDataPath. A read-only slot
 * starts without cloud sync.
 */
using System;
using System.IO;

public class SaveData
{
	public SaveData(string map, string controllers, bool isReadonly = false) : this (map, controllers, GameSerializer.TRANSIENT_OBJECTS, GameSerializer.METADATA, isReadonly) {
	}

	public SaveData(string persistentDataPath, string map, string controllers, bool isReadonly = false) : this (persistentDataPath, map, controllers, GameSerializer.TRANSIENT_OBJECTS, GameSerializer.METADATA, isReadonly) {
	}
		
	public SaveData(string map, string controllers, string transient, string meta, bool isReadonly = false) : this(Utils.GetSafePersistentDataPath(), map, controllers, transient, meta, isReadonly) { }

	public SaveData(string persistentDataPath, string map, string controllers, string transient, string meta, bool isReadonly = false)
	{
		mapDataName = map;
		controllersDataName = controllers;
		metaDataName = meta;
		transientDataName = transient;
		_isReadOnly = isReadonly;
		// Starts as the opposite of read-only, but the syncWithCloud setter can change it later.
		_syncWithCloud = !isReadonly;
		// Stamped with the current state version when the slot is created.
		version = Utils.GetCurrentStateVersion ();
		_dataPath = persistentDataPath;
	}

	public bool isReadonly { get { return _isReadOnly; } }
					
	public bool syncWithCloud { 
		get { return _syncWithCloud; } 
		set { _syncWithCloud = value; } 
	}

	public string mapDataName;

	public string controllersDataName;

	public string metaDataName;

	public string transientDataName;

	public int version;

	private string _dataPath;

	private bool _isReadOnly;

	private bool _syncWithCloud;
		
	public bool Exists() {
		// A read-only slot counts as present with the map file alone; a writable one also needs
		// the controllers file.
		return isReadonly ? File.Exists(mapDataPath) : File.Exists(mapDataPath) && File.Exists(controllersDataPath);
	}

	public bool Exists(string dataName) {
		var fileInfo = new FileInfo(GetFilePath(dataName));
		// Unlike Exists(), an empty file counts as absent here.
		return fileInfo.Exists && fileInfo.Length > 0;
	}

	public void Delete(string dataName) {
		File.Delete(GetFilePath(dataName));
	}

	public DateTime GetLastWriteTime(string filePath)
	{
		if (File.Exists (filePath)) {
			return File.GetLastWriteTime (filePath);
		}
		// DateTime.MinValue stands for no file, so it sorts before any real write time.
		return DateTime.MinValue;
	}

	public byte[] GetData(string name) {
		// Names are tried in this order, so if two names are equal the earlier buffer wins; an
		// unknown name gives null, and name itself must not be null.
		if (name.Equals(mapDataName))
			return mapData;
		if (name.Equals(controllersDataName))
			return controllersData;
		if (name.Equals(transientDataName))
			return transientData;
		if (name.Equals(metaDataName))
			return metaData;
		return null;
	}

	public void Clear() {
		mapData = null;
		controllersData = null;
		transientData = null;
		metaData = null;
	}

	public string GetFilePath(string name) {
		// Example: directory D and name map give D/map, whose tmp path is D/map.tmp and backup
		// path D/map.backup.
		return name != null ? string.Format ("{0}/{1}", _dataPath, name) : null;
	}

	public string dataPath {
		get {
			return _dataPath;
		}
	}

	public string mapDataPath {
		get {
			return GetFilePath (mapDataName);
		}
	}

	public string controllersDataPath {
		get {
			return GetFilePath (controllersDataName);
		}
	}

	public string metaDataPath {
		get {
			return GetFilePath (metaDataName);
		}
	}

	public string transientDataPath {
		get {
			return GetFilePath (transientDataName);
		}
	}

	public string tmpMapDataPath {
		get {
			return mapDataName != null ? mapDataPath + ".tmp" : null;
		}
	}

	public string tmpControllersDataPath {
		get {
			return controllersDataName != null ? controllersDataPath + ".tmp" : null;
		}
	}

	public string tmpTransientDataPath {
		get {
			return transientDataName != null ? transientDataPath + ".tmp" : null;
		}
	}

	public string tmpMetaDataPath {
		get {
			return metaDataName != null ? metaDataPath + ".tmp" : null;
		}
	}

	public string backupMapDataPath {
		get {
			return mapDataName != null ? mapDataPath + ".backup" : null;
		}
	}

	public string backupControllersDataPath {
		get {
			return controllersDataName != null ? controllersDataPath + ".backup" : null;
		}
	}

	public string backupTransientDataPath {
		get {
			return transientDataName != null ? transientDataPath + ".backup" : null;
		}
	}

	public string backupMetaDataPath {
		get {
			return metaDataName != null ? metaDataPath + ".backup" : null;
		}
	}
		
	public byte[] mapData;

	public byte[] controllersData;

	public byte[] metaData;

	public byte[] transientData;
}
