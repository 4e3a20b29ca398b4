/*
 * Keeps the game's save files in step with a cloud key-value store and tracks whether local and
 * cloud state agree. One default instance is created lazily on a persistent GameObject. Initialize
 * registers service callbacks and then either initialises the service or waits for an external
 * login. After initialisation or a sync succeeds, CompareWithLocalState sets _syncState to Synced,
 * to Conflict (raising onConflictDetected) or to Reload (raising onReloadNeeded). Reading,
 * overwriting and uploading run only while Synced. Uploads store each file as base64 under its
 * name, and reads write the files to temporary paths before moving them into place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Debug = UnityEngine.Debug;

public class CloudSerializationProvider : MonoBehaviour
{
	static CloudSerializationProvider _defaultInstance;
	VoxelBusters.NativePlugins.CloudServices _cloudService;
	SyncState _syncState;
	public enum ConflictResolution
	{
		Local,
		Cloud
	}

	/// <summary>
	/// Synced allows reads and uploads. Conflict waits for the user to choose. Reload means the
	/// cloud copy is newer and the running game should restart from it. Disabled means the service
	/// is not initialised or its last sync failed.
	/// </summary>
	public enum SyncState
	{
		Synced,
		Conflict,
		Reload,
		Disabled
	}

	public static CloudSerializationProvider defaultInstance
	{
		get
		{
			if (_defaultInstance == null)
				Init();
			return _defaultInstance;
		}
	}

	static List<CloudSerializationProvider> _instances = new List<CloudSerializationProvider>();

	public static List<CloudSerializationProvider> instances
	{
		get
		{
			if (_instances.Count == 0)
				Init();
			return _instances;
		}
	}

	static void Init()
	{
		InitDefault();
	}

	static void InitDefault()
	{
		if (_defaultInstance != null)
			return;
		// A null type makes CreateInstance use NPBinding.CloudServices instead of adding a service
		// component.
		Type type = null;
		_defaultInstance = CreateInstance(type);
		_instances.Add(_defaultInstance);
	}

	static CloudSerializationProvider CreateInstance(Type type)
	{
		GameObject go = new GameObject(typeof(CloudSerializationProvider).Name + (type != null ? ":" + type.Name : string.Empty));
		CloudServices service;
		if (type == null)
			service = NPBinding.CloudServices;
		else
			service = go.AddComponent(type) as CloudServices;
		// Keeps the provider alive across scene loads, including a reload triggered by choosing
		// the cloud state.
		DontDestroyOnLoad(go);
		CloudSerializationProvider instance = go.AddComponent<CloudSerializationProvider>();
		instance.Initialize(service);
		return instance;
	}

	public static bool hasInstance
	{
		get
		{
			return _defaultInstance != null;
		}
	}

	/// <summary>
	/// Starts with an empty handler so it can be invoked without a null check.
	/// </summary>
	event Action<CloudSerializationProvider> _onConflictDetected = provider => { };

	public event Action<CloudSerializationProvider> onConflictDetected
	{
		add
		{
			_onConflictDetected += value;
			// A listener added after a conflict was already found is called at once, so late
			// subscribers still see it.
			if (_syncState == SyncState.Conflict)
				value(this);
		}
		remove
		{
			_onConflictDetected -= value;
		}
	}

	event Action<CloudSerializationProvider> _onReloadNeeded = provider => { };

	public event Action<CloudSerializationProvider> onReloadNeeded
	{
		add
		{
			_onReloadNeeded += value;
			if (_syncState == SyncState.Reload)
				value(this);
		}
		remove
		{
			_onReloadNeeded -= value;
		}
	}

	public SyncState syncState
	{
		get
		{
			return _syncState;
		}
	}
	
	void Initialize(CloudServices service)
	{
		_cloudService = service;
		_cloudService.RegisterInitCallback(OnInitialized);
		_cloudService.RegisterSynchronizeCallback(OnSynchronized);
		_cloudService.RegisterExternalChangeCallback(OnExternalChangeDetected);
		// Stays Disabled until OnInitialized or OnSync reports success.
		_syncState = SyncState.Disabled;
		if (_cloudService.RequiresExternalLogin())
		{
			_cloudService.RegisterLoginCallback(OnExternalServiceLogin);
		}
		else
		{
			InitializeServices();
		}
	}

	void OnDestroy()
	{
		_cloudService.UnregisterInitCallback(OnInitialized);
		_cloudService.UnregisterSynchronizeCallback(OnSynchronized);
		_cloudService.UnregisterExternalChangeCallback(OnExternalChangeDetected);
	}

	public InitYield WaitForInit()
	{
		return new InitYield(_cloudService);
	}

	/// <summary>
	/// Yielding it in a coroutine resumes only once IsInitialised returns true, and it keeps
	/// waiting for as long as that is false.
	/// </summary>
	public class InitYield : CustomYieldInstruction
	{
		CloudServices _cloudService;

		public InitYield(CloudServices service)
		{
			_cloudService = service;
		}

		public override bool keepWaiting
		{
			get
			{
				return !_cloudService.IsInitialised();
			}
		}
	}

	#region Cloud auth
	void OnExternalServiceLogin(bool explicitLogin)
	{
		if (explicitLogin)
		{
			//in case if user resolved client_id mismatch
			GameController.serializer.lastSavedStateMetadata.lastResolvedStateTime = DateTime.MinValue;
		}

		// The first login starts initialisation. A later login re-runs the comparison, which does
		// nothing while Disabled.
		if (!_cloudService.IsInitialised())
		{
			InitializeServices();
		}
		else
		{
			CheckCloudState();
		}
	}
	#endregion

	void InitializeServices()
	{
		_syncState = SyncState.Disabled;
		_cloudService.Initialise();
	}

	void CheckCloudState()
	{
		if (_syncState != SyncState.Disabled)
		{
			CompareWithLocalState();
		}
	}

	public void ResolveConflict(ConflictResolution resolution, SaveData data)
	{
		// Choosing Local needs no file work. Either way the provider ends up Synced.
		if (resolution == ConflictResolution.Cloud)
		{
			if (cloudStateMetadata.playerId != GameController.playerManager.playerId)
			{
				Debug.LogWarning("[Player] Changing player id with cloud conflict resolution");
				if (Utils.IsEmpty(cloudStateMetadata.playerId))
				{
					Debug.LogError("[Player] Player id from cloud is empty!");
				}
			}
			ReadState(data);
			// Stores the cloud player id under "ID" so the reloaded game uses it, then lets reload
			// listeners restart from the new files.
			PlayerPrefs.SetString("ID", cloudStateMetadata.playerId);
			PlayerPrefs.Save();
			_onReloadNeeded(this);
		}

		_syncState = SyncState.Synced;
	}

	/// <summary>
	/// Only the Reload state is reset here, so a pending Conflict stays pending.
	/// </summary>
	public void OnStartReload()
	{
		//prevent reset to synced state after cloud conflict resolution
		if (_syncState == SyncState.Reload)
			_syncState = SyncState.Synced;
	}

	public void ReadStateIfNewer(SaveData data, SavedStateMetadata localStateMetadata)
	{
		if (_syncState != SyncState.Synced)
		{
			return;
		}
		SavedStateMetadata cloudMetadata = cloudStateMetadata;

		// Pulls the cloud copy only when the two states are close enough that the user need not
		// decide and the cloud actually holds a save.
		if (!ShouldUserDecide(localStateMetadata, cloudMetadata) && !cloudMetadata.isEmpty)
		{
			ReadState(data);
		}
		_syncState = SyncState.Synced;
	}

	/// <summary>
	/// Unlike ReadStateIfNewer, this takes any non-empty cloud state without comparing it to the
	/// local one.
	/// </summary>
	public void OverwriteState(SaveData data)
	{
		if (_syncState != SyncState.Synced)
		{
			return;
		}
		SavedStateMetadata cloudMetadata = cloudStateMetadata;

		if (!cloudMetadata.isEmpty)
		{
			ReadState(data);
		}
		_syncState = SyncState.Synced;
	}

	/// <summary>
	/// All three files are decoded to temporary paths before any move, so a bad decode or a size
	/// mismatch throws before a real save file is replaced.
	/// </summary>
	private void ReadState(SaveData data)
	{
		ExtractFile(data.mapDataName, data.tmpMapDataPath);
		ExtractFile(data.controllersDataName, data.tmpControllersDataPath);
		ExtractFile(data.transientDataName, data.tmpTransientDataPath);

		if (File.Exists(data.tmpControllersDataPath))
			Utils.MoveFile(data.tmpControllersDataPath, data.controllersDataPath, true);

		if (File.Exists(data.tmpMapDataPath))
			Utils.MoveFile(data.tmpMapDataPath, data.mapDataPath, true);

		if (File.Exists(data.tmpTransientDataPath))
			Utils.MoveFile(data.tmpTransientDataPath, data.transientDataPath, true);
	}

	public void SaveState(SaveData data, SavedStateMetadata metadata)
	{
		if (_syncState != SyncState.Synced)
		{
			if (Utils.DEBUG_MODE)
				Debug.Log("Cloud provider not in sync!");
			return;
		}

		// Uploads only when local progress is at least the cloud's. At level 5 against cloud level
		// 4 it uploads. At equal level 5, local experience 300 against cloud 250 uploads, but 200
		// does not.
		if (!CanOverwriteState(metadata, cloudStateMetadata))
		{
			if (Utils.DEBUG_MODE)
				Debug.Log("Can't upload state to the cloud, because current state has less progress");
			return;
		}

		SaveData(data, data.mapDataName);
		SaveData(data, data.controllersDataName);
		SaveData(data, data.transientDataName);

		// The metadata is written after the three files, and Synchronise then pushes all the
		// changes.
		metadata.Persist(_cloudService);

		_cloudService.Synchronise();
		if (Utils.DEBUG_MODE)
			Debug.Log("Cloud copy saved");
	}

	void SaveData(SaveData data, string name)
	{
		if (name == null)
			return;

		byte[] blob = data.GetData(name);
		// A null blob means the file is absent, so its value key and time key are removed instead.
		if (blob != null)
		{
			string mapData = Convert.ToBase64String(blob);
			_cloudService.SetString(name, mapData);
			DateTime now = Utils.CurrentTime();
			// Each value key has a companion "<name>_time" key holding the upload time in ticks,
			// and DeleteData removes both.
			_cloudService.SetLongSafe(name + "_time", now.Ticks);
		}
		else
		{
			DeleteData(name);
		}
	}

	void ExtractFile(string name, string targetPath)
	{
		if (name == null)
			return;

		string keyString = _cloudService.GetString(name);
		if (Utils.IsEmpty(keyString))
		{
			//there's no file on the cloud
			return;
		}
		byte[] bytes = Convert.FromBase64String(keyString);

		File.WriteAllBytes(targetPath, bytes);

		FileInfo fi = new FileInfo(targetPath);
		// If the written length differs from the decoded length, this throws, which stops
		// ReadState before any file is moved.
		if (fi.Length != bytes.Length)
		{
			throw new IOException("File " + targetPath + " size is " + bytes.Length + " bytes, but " + fi.Length + " bytes was written");
		}
	}

	public void DeleteData(string name)
	{
		_cloudService.RemoveKey(name);
		_cloudService.RemoveKey(name + "_time");
	}

	void CompareWithLocalState()
	{
		SavedStateMetadata cloudMetadata = cloudStateMetadata;
		SavedStateMetadata localMetadata = GameSerializer.recentLocalStateMetadata;

		// An empty cloud state, or a cloud save whose lastPlay equals the time this device last
		// resolved a conflict, counts as already in sync.
		if (cloudMetadata.isEmpty || localMetadata.lastResolvedStateTime == cloudMetadata.lastPlay)
		{
			_syncState = SyncState.Synced;
			return;
		}

		bool hardConflict = ShouldUserDecide(localMetadata, cloudMetadata);
		if (hardConflict)
		{
			_syncState = SyncState.Conflict;
			_onConflictDetected(this);
		}
		else
		{
			// A soft difference forces a reload only when the cloud is newer and the game is
			// loading or already loaded. Otherwise it is treated as synced.
			if (localMetadata.lastPlay < cloudMetadata.lastPlay && (LazyMonoBehaviour.isLoadingState || LazyMonoBehaviour.isGameLoaded))
			{
				_syncState = SyncState.Reload;
				_onReloadNeeded(this);
			}
			else
			{
				_syncState = SyncState.Synced;
			}
		}
		if (Utils.BACKEND_LOGS)
			Debug.LogFormat("Compare state result: {0}", _syncState);
	}

	void OnExternalChangeDetected(eCloudDataStoreValueChangeReason reason, string[] changedKeys)
	{
		if (Utils.BACKEND_LOGS)
			Debug.LogFormat("ICLOUD: External change event {0}", reason);
		switch (reason)
		{
			case eCloudDataStoreValueChangeReason.External:
				// Rechecks only from Synced. Conflict and Reload are left for the user's choice or
				// the reload to settle.
				if (_syncState == SyncState.Synced)
					CheckCloudState();
				break;
			case eCloudDataStoreValueChangeReason.Quota:
				// A quota notice is treated as a conflict, so the user is asked to choose.
				_syncState = SyncState.Conflict;
				_onConflictDetected(this);
				break;
			case eCloudDataStoreValueChangeReason.AccountChange:
				CompareWithLocalState();
				break;
			case eCloudDataStoreValueChangeReason.InitialSync:
				break;
		}
	}

	private bool ShouldUserDecide(SavedStateMetadata localMetadata, SavedStateMetadata cloudMetadata)
	{
		// A later cloud lastPlay counts as a new cloud save, and so does a different localId when
		// the cloud is not later. For example, the same player, farm and progress with a later
		// cloud lastPlay still returns true. A local farm level of 0 always needs a decision.
		bool newCloudSave = localMetadata.lastPlay < cloudMetadata.lastPlay;
		if (!newCloudSave)
			newCloudSave = localMetadata.localId != cloudMetadata.localId;
		return
			localMetadata.playerId != cloudMetadata.playerId ||
			localMetadata.farmName != cloudMetadata.farmName ||
			newCloudSave ||
			localMetadata.farmLevel == 0 ||
			localMetadata.farmLevel != cloudMetadata.farmLevel ||
			localMetadata.experience != cloudMetadata.experience;
	}

	private bool CanOverwriteState(SavedStateMetadata localMetadata, SavedStateMetadata cloudMetadata)
	{
		return localMetadata.farmLevel > cloudMetadata.farmLevel || (localMetadata.farmLevel == cloudMetadata.farmLevel && localMetadata.experience >= cloudMetadata.experience);
	}

	void OnInitialized(bool initialized)
	{
		if (initialized)
			OnSync(initialized);
		else
			_syncState = SyncState.Disabled;
		if (Utils.DEBUG_MODE)
			Debug.Log(_cloudService.name + ": Initialization result: " + initialized);
	}

	void OnSynchronized(bool success)
	{
		OnSync(success);
		if (Utils.DEBUG_MODE)
			Debug.Log(_cloudService.name + ": Synchronization result: " + success);
	}

	void OnSync(bool success)
	{
		// Only the first success after Disabled compares states. Successes while Synced, Conflict
		// or Reload leave the state alone, and any failure disables syncing.
		if (_syncState == SyncState.Disabled && success)
		{
			_syncState = SyncState.Synced;
			CompareWithLocalState();
		}
		else if (!success)
		{
			_syncState = SyncState.Disabled;
		}
	}

	public bool isSynced
	{
		get
		{
			return _syncState == SyncState.Synced;
		}
	}

	public SavedStateMetadata cloudStateMetadata
	{
		get
		{
			// Reads fresh from the store on every access, which is why callers copy it into a
			// local variable before using it several times.
			return SavedStateMetadata.fromKeyValueStorage(_cloudService);
		}
	}
}
