/*
 * Saves and restores game state as four files per slot: map objects, registered controllers,
 * transient controllers and metadata. At startup Initialize deletes leftover temp files and reads
 * the map file, falling back to its backup if the first read throws. It then checks the stored
 * player and deserializes five object collections a few per frame, followed by the controller and
 * transient registries. Game events schedule SaveState one second later; Save builds every file as
 * bytes in memory, and OnSaveFinished backs up the current files, writes temp files and moves them
 * into place. Cloud providers and optionally the backend get the result. Write errors go through
 * RollbackStateSave, which sets _failed and either reloads the game or raises
 * GAME_STATE_NOT_SAVED.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CielaSpike;

using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;

/// <summary>
/// Acts as a single live component through the static instance, and as a BackendObserver so
/// BackendManager can call OnBackendAvailable and OnBackendUnreachable.
/// </summary>
public class GameSerializer : LazyMonoBehaviour, BackendObserver
{
	/// <summary>
	/// Default names of the map, controller, transient and metadata files; ResetGameState deletes
	/// the four files by these constants.
	/// </summary>
	public static readonly string SAVED_GAME_DATA = "BlockyFarmSavedData.txt";
	public static readonly string SAVED_OBJECTS = "BlockyFarmObjects.txt";
	public static readonly string TRANSIENT_OBJECTS = "BlockyFarmTransient.txt";
	public static readonly string METADATA = "BlockyFarmMeta.txt";

	/// <summary>
	/// Events that schedule an ordinary save through SaveLocalState; such a save still goes to the
	/// backend while _needsBackendUpdate is set or no save has been mirrored yet.
	/// </summary>
	private static readonly GameEvent.Type[] GENERAL_SAVE_EVENTS = new GameEvent.Type[]
	{
		GameEvent.Type.ANIMAL_FEED,
		GameEvent.Type.ANIMAL_LEVEL_UP,
		GameEvent.Type.BUILDING_CONSTRUCTION_STARTED,
		GameEvent.Type.BUILDING_GIFTBOX_OPEN,
		GameEvent.Type.DISCO_START,
		GameEvent.Type.FARM_LEVEL,
		GameEvent.Type.PET_ENERGIZE,
		GameEvent.Type.PET_FEED,
		GameEvent.Type.PET_HEAL,
		GameEvent.Type.PET_PLAY_FINISHED,
		GameEvent.Type.PRODUCTION_STARTED,
		GameEvent.Type.PRODUCTION_RUSHED,
		GameEvent.Type.PRODUCT_COLLECTED,
		GameEvent.Type.PRODUCT_REMOVED,
		GameEvent.Type.PRODUCTION_ENQUEUED,
		GameEvent.Type.SHOP_ITEM_BOUGHT,
		GameEvent.Type.TRUCK_LEFT,
		GameEvent.Type.TRAIN_CARGO_COMPLETED,
		GameEvent.Type.TRUCK_ORDER_COMPLETED,
		GameEvent.Type.TRACTOR_ORDER_COMPLETED,
		GameEvent.Type.QUEST_FINISHED,
		GameEvent.Type.TREASURE_CHEST_COLLECTED,
		GameEvent.Type.TREASURE_CHEST_RECEIVED,
		GameEvent.Type.SAVE_GAME_LOCAL,
		GameEvent.Type.ROADSHOP_ITEM_ON_SALE,
		GameEvent.Type.ROADSHOP_ITEM_SALE_CANCELLED,
		GameEvent.Type.ROADSHOP_ITEM_SOLD,
		GameEvent.Type.ROADSHOP_SHOP_UPGRADED,
		GameEvent.Type.ROADSHOP_ITEM_PURCHASED,
		GameEvent.Type.TRUCK_ORDER_REMOVED,
		GameEvent.Type.WEARABLE_PUT_ON,
		GameEvent.Type.WEARABLE_PUT_OFF,
		GameEvent.Type.PLAYER_LIKE_CLAIMED,
		GameEvent.Type.MEDAL_GIVEN
	};

	/// <summary>
	/// Events that change map data: SaveStateWithBackend sets _needsBackendUpdate so the next save
	/// also sends the map bytes to the backend.
	/// </summary>
	private static readonly GameEvent.Type[] MAP_DATA_EVENTS = new GameEvent.Type[]
	{
		GameEvent.Type.PET_BUILDING_FINISHED,
		GameEvent.Type.BUILDING_FINISHED,
		GameEvent.Type.ANIMAL_ADDED,
		GameEvent.Type.FARM_RENAMED,
		GameEvent.Type.OBSTACLE_REMOVED,
		GameEvent.Type.MAP_OBJECT_PLACED,
		GameEvent.Type.BUILDING_LEVEL_UP,
		GameEvent.Type.SAVE_GAME_REMOTE,
	};

	/// <summary>
	/// Objects read or written between frame yields; GetInitStepsCount divides the controller count
	/// by it, so 10 controllers give ceil(10 / 4) = 3 steps.
	/// </summary>
	private int _objectsPerFrame = 4;

	/// <summary>
	/// Events that save at once and synchronously instead of after the one-second delay.
	/// </summary>
	private static readonly GameEvent.Type[] SYNC_SAVE_EVENTS = new GameEvent.Type[]
	{
		GameEvent.Type.IAP_PURCHASED
	};

	/// <summary>
	/// Decodes every file read through ReadStateBytes and XOR-encodes the map, controller and
	/// transient files on write; metadata is written without it.
	/// </summary>
	private StateObfuscator _obfuscator = new StateObfuscator(GetObfuscatorKey());

	/// <summary>
	/// Static, so it spans instances: false until a save has mirrored to the backend, and while
	/// false SaveGameState keeps requesting a mirror.
	/// </summary>
	private static bool _stateSavePerformed;
	/// <summary>
	/// The most recently awakened instance; Awake destroys any earlier one.
	/// </summary>
	public static GameSerializer instance;

	/// <summary>
	/// Keyed by Animator.StringToHash of the registration key; keys with equal hashes replace each
	/// other, and the hashes are what the controllers file stores.
	/// </summary>
	private static Dictionary<int, SerializableObject> _controllerRegistry = new Dictionary<int, SerializableObject>();
	/// <summary>
	/// Transient registrations are also in _controllerRegistry, so their state is written to both
	/// the controllers and the transient file.
	/// </summary>
	private static Dictionary<int, SerializableObject> _transientRegistry = new Dictionary<int, SerializableObject>();

	/// <summary>
	/// File names, paths and in-memory byte buffers of the current slot; replaced by SetSaveData.
	/// </summary>
	private SaveData _saveData;
	private int _objectCount;

	/// <summary>
	/// Set when a save was requested while the backend still had unsaved state;
	/// OnBackendRequestFinished runs the deferred save later.
	/// </summary>
	private bool _waitForBackendUpdate;
	/// <summary>
	/// Whether the next save should mirror map bytes to the backend; SaveState clears it only when
	/// the server is available.
	/// </summary>
	private bool _needsBackendUpdate;

	/// <summary>
	/// The running asynchronous Save coroutine, stopped by CancelSave.
	/// </summary>
	private Coroutine _saveRoutine;

	/// <summary>
	/// The last reader opened during loading, exposed as backwardCompatibleReader.
	/// </summary>
	private StateReader _stateReader;

	/// <summary>
	/// Set by WriteMetadata on success; recentLocalStateMetadata prefers it to reading the metadata
	/// file.
	/// </summary>
	private SavedStateMetadata _lastSavedStateMetadata;

	static GameSerializer()
	{
		// ES2Reader uses System.Resources.ResourceManager to convert exception messages,
		// which causes 6 MB allocation, taking ~ 20 ms on the main thread.
		// Let's initialize it to avoid interruptions in the middle of gameplay.
		ES2Init.Init();

		// register custom types
		ES2TypeManager.types[typeof(Animal)] = new ES2UserType_Animal();
		// Every type read or written through ES2TypeManager.types[typeof(T)] in SaveObjects and
		// ReadObjects needs a serializer registered here.
		ES2TypeManager.types[typeof(AnimalState)] = new ES2UserType_AnimalState();
		// One building serializer instance is shared by every building class, including each type
		// listed in Shop.buildings.
		var bt = new ES2UserType_Building();
		ES2TypeManager.types[typeof(Building)] = bt;
		ES2TypeManager.types[typeof(Barn)] = bt;
		ES2TypeManager.types[typeof(Silo)] = bt;
		ES2TypeManager.types[typeof(Home)] = bt;
		ES2TypeManager.types[typeof(AppleTree)] = bt;
		ES2TypeManager.types[typeof(CherryTree)] = bt;
		ES2TypeManager.types[typeof(FruitTree)] = bt;
		foreach(var type in Shop.buildings)
			ES2TypeManager.types[type] = bt;
		ES2TypeManager.types[typeof(FishingNet)] = bt;
		ES2TypeManager.types[typeof(Quest)] = new ES2UserType_DailyQuest();
		ES2TypeManager.types[typeof(Decoration)] = new ES2UserType_Decoration();
		ES2TypeManager.types[typeof(Order)] = new ES2UserType_Order();
		ES2TypeManager.types[typeof(ProductCount)] = new ES2UserType_ProductCount();
		ES2TypeManager.types[typeof(Reward)] = new ES2UserType_Reward();
		ES2TypeManager.types[typeof(Virus)] = new ES2UserType_Virus();
		ES2TypeManager.types[typeof(Pet)] = new ES2UserType_Pet();
		ES2TypeManager.types[typeof(Tractor)] = new ES2UserType_Tractor();
		ES2TypeManager.types[typeof(Train)] = new ES2UserType_Train();
		ES2TypeManager.types[typeof(Gate)] = new ES2UserType_Gate();
		ES2TypeManager.types[typeof(Poo)] = new ES2UserType_Poo();
		ES2TypeManager.types[typeof(Duty)] = new ES2UserType_Duty();
		ES2TypeManager.types[typeof(GameStats)] = new ES2UserType_GameStats();
		ES2TypeManager.types[typeof(WeatherController)] = new ES2UserType_WeatherController();
	}

	public GameSerializer()
	{
	}

	public static void TriggerSave()
	{
		// Saves requested before the game is loaded are dropped.
		if (LazyMonoBehaviour.isGameLoaded)
		{
			Events.Trigger(GameEvent.Type.SAVE_GAME_LOCAL);
		}
	}

	public static SaveData DefaultSaveData()
	{
		// The standard writable slot using the default map and objects file names.
		return new SaveData(SAVED_GAME_DATA, SAVED_OBJECTS, false);
	}

	public static SaveData DefaultExternalSaveData()
	{
		return new SaveData(Application.persistentDataPath, SAVED_GAME_DATA, SAVED_OBJECTS, false);
	}

	public static SaveData DownloadedSaveData()
	{
		// A read-only slot with null where DefaultSaveData passes the objects file name, so
		// SetSaveData sets _objectCount to 0 for it.
		return new SaveData("someonesMap", null, true);
	}

	public static bool HasLocalSaveData()
	{
		// True if either the default slot or the variant under persistentDataPath has its data.
		return DefaultSaveData().Exists() || DefaultExternalSaveData().Exists();
	}

	public static SavedStateMetadata recentLocalStateMetadata {
		get {
			// Metadata kept in memory from the last successful WriteMetadata wins; otherwise the
			// file is read, or metadata is built from the current state when no file exists.
			if (instance != null && instance.lastSavedStateMetadata != null)
				return instance.lastSavedStateMetadata;
			return ReadLocalStateMetadata();
		}
	}

	private static SavedStateMetadata ReadLocalStateMetadata()
	{
		SaveData data = DefaultSaveData();
		if (data.Exists(data.metaDataName))
		{
			var settings = CreateSettings(data.metaDataPath, ES2Settings.SaveLocation.File);
			using (StateReader reader = StateReader.Create(data.metaDataPath, settings))
				return SavedStateMetadata.fromStateReader(reader);
		}
		else
		{
			return SavedStateMetadata.fromCurrentState();
		}
	}

	/// <summary>
	/// File settings are used to read files from disk; Memory settings are used by Save and
	/// WriteMetadata to build byte buffers.
	/// </summary>
	public static ES2Settings CreateSettings(string name, ES2Settings.SaveLocation location)
	{
		ES2Settings settings = new ES2Settings(name);
		settings.saveLocation = location;
		return settings;
	}

	public static void RegisterController(SerializableObject obj, bool isTransient = false)
	{
		// Registers under the runtime type name, so a second instance of the same type replaces
		// the first.
		RegisterController(obj.GetType().Name, obj, isTransient);
	}

	public static void RegisterController(string key, SerializableObject obj, bool isTransient = false)
	{
		_controllerRegistry[Animator.StringToHash(key)] = obj;
		if (isTransient)
		{
			_transientRegistry[Animator.StringToHash(key)] = obj;
		}
	}

	protected override void Awake()
	{
		Debug.LogFormat("GameSerializer.Awake(), id: {0}", GetInstanceID());

		// Destroy here removes the previous GameSerializer component so only this one handles
		// events.
		if (instance != null && instance != this)
		{
			Destroy(instance);
		}
		instance = this;

		_saveData = DefaultSaveData();
		// Taken from the registry size at this moment and used by GetInitStepsCount for init
		// progress.
		_objectCount = _controllerRegistry.Count;

		// Subscribes to every cloud provider's conflict and reload events; OnDestroy removes the
		// same handlers.
		CloudSerializationProvider.instances.ForEach(csp => {
			csp.onConflictDetected += OnConflictDetected;
			csp.onReloadNeeded += OnReloadNeeded;
		});

		RegisterForEvents();
		base.Awake();
	}

	public void DontLoadState()
	{
		// Sets init progress to 100, the value OnLogMessage treats as finished, without reading
		// any state.
		initProgress = 100;
	}

	private void RegisterForEvents()
	{
		// The four subscriptions are matched one to one by the Unregister calls in OnDestroy.
		Events.Register(SaveLocalState, GENERAL_SAVE_EVENTS);
		Events.Register(SaveStateWithBackend, MAP_DATA_EVENTS);
		Events.Register(OnSyncSave, SYNC_SAVE_EVENTS);
		Events.Register(OnBackendRequestFinished, GameEvent.Type.REST_REQUEST_FINISHED);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Debug.LogFormat("GameSerializer.OnDestroy(), id: {0}", GetInstanceID());
		// Cancels a running save and deletes its temp files first; an exception here is only
		// logged so the unregistering below still runs.
		try {
			CancelSave(true);
		} catch (Exception e) {
			Debug.LogException(e);
			Debug.LogErrorFormat("Exception occured in GameSerializer.OnDestroy()");
		}

		Events.Unregister(SaveLocalState, GENERAL_SAVE_EVENTS);
		Events.Unregister(SaveStateWithBackend, MAP_DATA_EVENTS);
		Events.Unregister(OnSyncSave, SYNC_SAVE_EVENTS);
		Events.Unregister(OnBackendRequestFinished, GameEvent.Type.REST_REQUEST_FINISHED);

		if (BackendManager.instance)
		{
			BackendManager.instance.UnregisterCallbacks(this);
		}

		if (CloudSerializationProvider.hasInstance)
		{
			CloudSerializationProvider.instances.ForEach(csp => {
				csp.onConflictDetected -= OnConflictDetected;
				csp.onReloadNeeded -= OnReloadNeeded;
			});
		}
	}

	// Catching de-serialization exceptions
	private void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		// Only exceptions logged before progress reaches 100 become init errors; later ones are
		// ignored here.
		if (initProgress < 100 && type == LogType.Exception)
		{
			OnInitializationError(new GameSerializerException("GameSerializer init error: " + condition, stackTrace));
		}
	}

	protected override void OnInitializationError(Exception e)
	{
		// Removed before passing the error on, so later logged exceptions no longer reach
		// OnLogMessage.
		Application.logMessageReceived -= OnLogMessage;
		base.OnInitializationError(e);
	}

	protected override int GetInitStepsCount()
	{
		// Ceiling division: 0 controllers give 0 steps, 4 give 1, 5 give 2.
		return Mathf.CeilToInt(_objectCount * 1f / this._objectsPerFrame);
	}

	public bool GamePlayed()
	{
		// True only when the slot names a map file and that file exists.
		return _saveData.mapDataName != null && _saveData.Exists(_saveData.mapDataName);
	}

	private void OnConflictDetected(CloudSerializationProvider provider)
	{
		// Read-only slots ignore cloud conflicts.
		if (_saveData.isReadonly)
			return;
		// Waits until initialized and loaded; while the panel is up, enabled is false, and
		// SaveState and SaveStateSync return early.
		RunWhen(() => {
			UIController.instance.ShowCloudStateConflictPanel(provider);
			// This will disable saves until the conflict is resolved.
			enabled = false;
		}, () => IsInitialized() && isGameLoaded, 0f);

	}

	private void OnReloadNeeded(CloudSerializationProvider provider)
	{
		if (_saveData.isReadonly)
			return;
		RunWhen(() => {
			provider.OnStartReload();
			var newMeta = provider.cloudStateMetadata;
			// Same player id means only the state is reloaded; a different id reloads the whole
			// game.
			if (newMeta.playerId == GameSerializer.recentLocalStateMetadata.playerId)
			{
				GameController.instance.ReloadState();
			}
			else
			{
				// New map is saved, need to write new map data
				GameController.instance.ReloadGame();
			}
		}, () => IsInitialized() && isGameLoaded, 0f);
	}

	public void ResolveCloudConflict(CloudSerializationProvider.ConflictResolution resolution, CloudSerializationProvider csp)
	{
		// Saving is re-enabled first. With Cloud, local metadata is migrated to the cloud's;
		// otherwise the cloud's last play time is recorded as lastResolvedStateTime.
		enabled = true;
		var meta = currentStateMetadata;
		if (resolution == CloudSerializationProvider.ConflictResolution.Cloud)
		{
			meta = SavedStateMetadata.MigrateCurrentToCloud(meta, csp.cloudStateMetadata);
		}
		else
		{
			// need to save new state on next app launch
			meta.lastResolvedStateTime = csp.cloudStateMetadata.lastPlay;
		}
		// Need to write meta file before provider saves cloud state,
		// as the cloud state write will fail if metaState is not ready
		WriteMetadata(_saveData.metaDataName, meta, Utils.GetCurrentStateVersion(), GameController.GetVersionNumber(), true);
		// WriteMetadata reports failure through RollbackStateSave, which sets _failed, so the
		// provider is only asked to resolve when the metadata was written.
		if (!_failed)
		{
			csp.ResolveConflict(resolution, _saveData);
		}
		else
		{
			Debug.LogError("Can't resolve conflict due to serialization error");
		}
	}

	protected override IEnumerator Initialize()
	{
		Debug.Log("GameSerializer.Initialize()");
		ES2Settings settings = CreateSettings(_saveData.backupMapDataPath, ES2Settings.SaveLocation.File);

		// Temp files left by an interrupted save are removed before anything is read.
		Utils.DeleteFiles(_saveData.tmpMapDataPath, _saveData.tmpControllersDataPath, 
			_saveData.tmpMetaDataPath, 
			_saveData.tmpTransientDataPath);

		if (_saveData.mapDataName != null && _saveData.Exists(_saveData.mapDataName))
		{
			string dataPath = _saveData.mapDataPath;
			// A first pass over the main file only checks its version; any exception switches to
			// the backup file.
			try
			{
				using (StateReader reader = StateReader.Create(ReadStateBytes(dataPath), settings))
					CheckStateVersion(reader);
			}
			catch (Exception e)
			{
				dataPath = _saveData.backupMapDataPath;
				Debug.LogErrorFormat("State version check failed for main state file, using backup file");
				Debug.LogException(e);
				if (_saveData.Exists(dataPath))
				{
					// Clears the slot's in-memory buffers before reading the backup.
					_saveData.Clear();
					using (StateReader reader = StateReader.Create(ReadStateBytes(dataPath), settings))
						CheckStateVersion(reader);
				}
				else
				{
					Debug.LogErrorFormat("Backup file {0} doesn't exist, terminating initialization", dataPath);
					// With no backup, the original exception is rethrown and initialization ends.
					throw;
				}
			}

			// The chosen file is read again in full; the order must match Save: player object,
			// then Building, Decoration, Pet, ObstacleState and PetBuilding, each prefixed by its
			// count.
			using (StateReader reader = StateReader.Create(ReadStateBytes(dataPath), settings)) {
				_stateReader = reader;
				VerifyStateSignature(reader); 
				VerifyPlayerObject(reader);
				// On a read-only (visited) map, restored objects are made non-interactable.
				yield return ReadObjects<Building>(reader, (Building o) => {o.interactable = !_saveData.isReadonly;});
				yield return ReadObjects<Decoration>(reader, o => o.interactable = !_saveData.isReadonly);
				yield return ReadObjects<Pet>(reader, o => o.interactable = !_saveData.isReadonly);
				yield return ReadObjects<ObstacleState>(reader, o => o.interactable = !_saveData.isReadonly);
				// Pet buildings get no hook, so their interactable flag is left as read.
				yield return ReadObjects<PetBuilding>(reader, null);
			}

			yield return null;
		}

		// Controllers are matched by key hash, and the slot version is taken from this file's
		// reader.
		if (_saveData.controllersDataName != null && _saveData.Exists(_saveData.controllersDataName))
		{
			ES2Settings controllersSettings = CreateSettings(_saveData.controllersDataPath, ES2Settings.SaveLocation.File);
			using (StateReader reader = StateReader.Create(ReadStateBytes(_saveData.controllersDataPath), controllersSettings))
			{
				_stateReader = reader;
				_saveData.version = reader.stateVersion;
				yield return ReadObjectsState(reader, _controllerRegistry, null, PostProcessDeserializedController);
			}
		}

		// Read after the controllers file, so for objects registered in both registries the
		// transient values are the ones that remain.
		if (_saveData.transientDataName != null && _saveData.Exists(_saveData.transientDataName))
		{
			ES2Settings transientSettings = CreateSettings(_saveData.transientDataPath, ES2Settings.SaveLocation.File);
			using (StateReader reader = StateReader.Create(ReadStateBytes(_saveData.transientDataPath), transientSettings))
			{
				yield return ReadObjectsState(reader, _transientRegistry, null, PostProcessDeserializedController);
			}
		}
	}

	private void CheckStateVersion(StateReader reader)
	{
	}

	private void VerifyPlayerObject(StateReader reader)
	{
		// Skips when initialization already failed or when reader.CanRead(1143) is false.
		if (_failed || !reader.CanRead(1143))
			return;
		var obj = new Player();
		obj.ReadState(reader);
		PlayerManager mgr = GameController.playerManager;
		// An empty id is only logged; a different player's id fails initialization unless
		// DEBUG_MODE is on.
		if (Utils.IsEmpty(obj.id))
		{
			Debug.LogErrorFormat("[Player] Deserialized player object doesn't have a valid id!");
		}
		else if (!Utils.DEBUG_MODE && !mgr.IsCurrentPlayer(obj))
			OnInitializationError(new System.AccessViolationException(
				string.Format("Can't read state of a different player. Expected id: {0}, found: {1}",
									mgr.currentPlayer.id, obj.id)));
	}

	private void VerifyStateSignature(StateReader reader)
	{
	}

	private byte[] ReadStateBytes(string path)
	{
		// A missing file makes File.ReadAllBytes throw; an empty one throws
		// MalformedStateException with size 0.
		byte[] bytes = File.ReadAllBytes(path);
		if (bytes.Length == 0)
			throw new MalformedStateException(path, bytes.Length);
		return _obfuscator.Deobfuscate(bytes);
	}

	private void WriteStateBytes(string path, byte[] bytes, bool obfuscate)
	{
		// A slot without a file name (a recovery keeps the downloaded map) has no path: nothing to write.
		if (path == null)
			return;
		// An empty buffer is refused rather than writing an empty file.
		if (bytes.Length == 0)
			throw new MalformedStateException("Attempt to write empty byte array to file " + path);
		byte[] byteToWrite = bytes;
		if (obfuscate)
		{
			byteToWrite = _obfuscator.Obfuscate(bytes, StateObfuscator.ObfuscatorType.XOR);
		}
		File.WriteAllBytes(path, byteToWrite);
		// The file length is read back after writing, and any mismatch throws
		// MalformedStateException.
		FileInfo info = new FileInfo(path);
		if (info.Length != byteToWrite.Length)
			throw new MalformedStateException(string.Format("File {0} size is {1} bytes, but {2} bytes was written", path, byteToWrite.Length, info.Length));
	}

	public bool TryReadControllerState()
	{
		// Returns false when there is no controllers file or when reading throws; the exception is
		// swallowed.
		if (_saveData.controllersDataName == null || !_saveData.Exists(_saveData.controllersDataName))
			return false;
		try
		{
			ReadControllerState();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Reads the same layout SaveObjectsState writes, a count then key and state pairs, in one
	/// synchronous call.
	/// </summary>
	private void ReadControllerState()
	{
		var settings = CreateSettings(_saveData.controllersDataPath, ES2Settings.SaveLocation.File);
		using (StateReader reader = StateReader.Create(ReadStateBytes(_saveData.controllersDataPath), settings))
		{
			_stateReader = reader;
			_saveData.version = reader.stateVersion;
			int controllersCount = reader.Read<int>();
			for(int i = 0; i < controllersCount; i++)
			{
				int key = reader.Read<int>();
				if (_controllerRegistry.ContainsKey(key))
				{
					_controllerRegistry[key].ReadState(reader);
				}
			}
		}
	}

	protected override void OnBackendInitialized()
	{
		// Registers this object as a BackendObserver; OnDestroy unregisters it.
		BackendManager.instance.RegisterCallbacks(this, callNow: true);
	}

	private void OnBackendRequestFinished(GameEvent ev)
	{
		// Runs after every finished REST request, but the deferred save only starts once the
		// backend has nothing unsaved and the server is reachable.
		if (_waitForBackendUpdate && !Backend.instance.HasUnsavedState() && BackendManager.instance.IsServerAvailable())
		{
			_waitForBackendUpdate = false;
			SaveState();
		}
	}

	private void PostProcessDeserializedController(SerializableObject o)
	{
		// In read-only slots, restored clickable controllers become non-interactable unless they
		// report being interactable in read-only mode; in writable slots they become interactable.
		if (o is ClickableComponent)
		{
			ClickableComponent clickable = o as ClickableComponent;
			if (!clickable.IsInteractableInReadOnlyMode()) 
			{
				clickable.interactable = !_saveData.isReadonly;
			}
		}
	}

	void OnApplicationPause(bool pause)
	{
		Debug.LogFormat("GameSerializer.OnApplicationPause(), id: {0}", GetInstanceID());
		
		// Pausing before initialization saves nothing.
		if (pause && !IsInitialized())
		{
			return;
		}
		// Resuming after a failed write clears _failed and schedules a normal save as a retry.
		if (!pause && isGameLoaded && _failed)
		{
			Debug.LogErrorFormat("Trying to recover state write on unpause after error. Initialized: {0}", IsInitialized());
			_failed = false;
			SaveGameState();
		}
		else if (pause)
		{
			// Pausing saves synchronously, so the state is on disk before the app is suspended.
			SaveStateSync();
		}
		
	}

	private void CheckIfReloadNeeded()
	{
		// If a delayed save is pending, it is dropped together with any running save and its temp
		// files, and the state is reloaded.
		if (IsInvoked(SaveState))
		{
			if (Utils.DEBUG_MODE)
				Debug.Log("State change occured, reloading!");
			CancelInvoke(SaveState);
			CancelSave(true);
			GameController.instance.ReloadState();
		}
	}

	void OnApplicationQuit()
	{
		if (IsInitialized())
		{
			// Instantly cancels all queued saves
			SaveStateSync();
		}
	}

	public void SetSaveData(SaveData data)
	{
		_saveData = data;
		// A slot without a controllers file has no init steps to count.
		if (data.controllersDataName == null)
		{
			_objectCount = 0;
		}
	}

	private void SaveLocalState(GameEvent ev) 
	{
		SaveGameState();
	}

	private void SaveStateWithBackend(GameEvent ev) 
	{
		// Marks the save as one that must reach the backend before scheduling it.
		_needsBackendUpdate = true;
		SaveGameState();
	}

	public void SaveGameState()
	{
		if (!_needsBackendUpdate)
		{
			// An existing request is kept; otherwise a mirror is requested until one save has
			// mirrored in this process.
			_needsBackendUpdate = !_stateSavePerformed;
		}
		// SaveState cancels pending calls to itself through CancelSave, so events arriving within
		// that second collapse into one save.
		Invoke(SaveState, 1f);
	}

	private void SaveState()
	{
		if (!IsInitialized())
		{
			Debug.LogError("Can't save state, game serializer is not initialized properly!");
			return;
		}
		if (!enabled || !isStateLoaded)
			return;
		// Stops an in-flight save without deleting its temp files; the new save writes them again.
		CancelSave(false); // cancel pending save if started
		// While the backend holds unsaved state in a writable slot, the save is deferred to
		// OnBackendRequestFinished.
		if (!_saveData.isReadonly && Backend.instance.HasUnsavedState())
		{
			_waitForBackendUpdate = true;
		}
		else
		{
			// Mirroring needs a pending request, a writable slot and a map file name.
			_saveRoutine = StartCoroutine(Save(mirrorToBackend: _needsBackendUpdate && !_saveData.isReadonly && _saveData.mapDataName != null));
			// The request stays set when the server is unreachable, so OnBackendAvailable or a
			// later save can still send the map.
			if (BackendManager.instance.IsServerAvailable())
				_needsBackendUpdate = false;
		}
	}

	private void OnSyncSave(GameEvent ev)
	{
		SaveStateSync();
	}

	public void SaveStateSync()
	{
		if (!IsInitialized())
		{
			Debug.LogError("Can't save state synchronously, game serializer is not initialized properly!");
			return;
		}
		if (!enabled || !isStateLoaded)
			return;
		if (!_saveData.isReadonly && Backend.instance.HasUnsavedState())
		{
			_waitForBackendUpdate = true;
		}
		else
		{
			if (Utils.DEBUG_MODE)
				Debug.Log("Saving state synchronously!");
			// Restores unconfirmed product bank entries before the state is captured.
			GameController.productBank.RestoreUnconfirmed();
			// A running asynchronous save is stopped and its temp files removed before the
			// blocking save.
			CancelSave(true);
			// Runs Save to completion within this call, with no backend mirror and synchronous
			// file writes.
			IEnumerator enumerator = Save(mirrorToBackend: false, asyncIO: false);
			RunEnumerator(enumerator);
		}
	}

	private void RunEnumerator(IEnumerator enumerator)
	{
		// Recurses into yielded enumerators; other yielded values such as null, GetYield results
		// or Ninja.JumpToUnity are skipped without waiting.
		while (enumerator.MoveNext())
		{
			var e = enumerator.Current;
			if (e is IEnumerator)
			{
				RunEnumerator(e as IEnumerator);
			}
		}
	}

	private IEnumerator Save(bool mirrorToBackend, bool asyncIO = false)
	{
		DateTime saveStartTime = DateTime.Now;

		// Memory settings build the controller bytes without touching disk; files are written
		// later in OnSaveFinished.
		ES2Settings settings = CreateSettings(_saveData.tmpControllersDataPath, ES2Settings.SaveLocation.Memory);
		using (ES2Writer writer = ES2Writer.Create(settings))
		{
			// Every state file starts with the versions StateReader reads first.
			writer.Write(Utils.GetCurrentStateVersion());
			writer.Write(GameController.GetVersionNumber());
			// Writes a count, then key and state pairs, in the same shape the transient buffer
			// below uses.
			yield return SaveObjectsState(writer, _controllerRegistry);
			writer.Save(false);
			_saveData.controllersData = writer.stream.ReadAllBytes();
		}

		settings = CreateSettings(_saveData.tmpTransientDataPath, ES2Settings.SaveLocation.Memory);
		using (ES2Writer writer = ES2Writer.Create(settings))
		{
			// Every state file starts with the versions StateReader reads first.
			writer.Write(Utils.GetCurrentStateVersion());
			writer.Write(GameController.GetVersionNumber());
			yield return SaveObjectsState(writer, _transientRegistry);
			writer.Save(false);
			_saveData.transientData = writer.stream.ReadAllBytes();
		}

		settings = CreateSettings(_saveData.tmpMapDataPath, ES2Settings.SaveLocation.Memory);
		byte[] mapData;
		using (ES2Writer writer = ES2Writer.Create(settings))
		{
			writer.Write(Utils.GetCurrentStateVersion());
			writer.Write(GameController.GetVersionNumber());
			// The player object must come first after the versions; VerifyPlayerObject reads it
			// before any map objects.
			WritePlayerVerificationObject(writer);
			yield return SaveObjects(writer, Building.all);
			yield return SaveObjects(writer, Decoration.all);
			yield return SaveObjects(writer, Pet.all);
			yield return SaveObjects(writer, ObstacleState.all);
			yield return SaveObjects(writer, PetBuilding.all);
			writer.Save(false);
			mapData = writer.stream.ReadAllBytes();
		}

		// SaveObjects and SaveObjectsState report write errors through RollbackStateSave, which sets
		// _failed. The map bytes are only taken when every object was written.
		if (_failed)
			yield break;
		_saveData.mapData = mapData;

		// Metadata is built in memory here; a failure in WriteMetadata sets _failed, which
		// ApplyStateSave checks.
		SavedStateMetadata meta = SavedStateMetadata.fromCurrentState();
		WriteMetadata(_saveData.tmpMetaDataPath, meta, 
			Utils.GetCurrentStateVersion(), GameController.GetVersionNumber());

		// In the asynchronous path this waits for the file writes; the _failed check after it
		// stops cloud and backend pushes when they failed.
		yield return ApplyStateSave(asyncIO);
		if (_failed)
			yield break;

		if (!_saveData.isReadonly)
		{
			// Only writable slots push to cloud providers.
			CloudSerializationProvider.instances.ForEach((csp) => {
				csp.SaveState(_saveData, meta);
			});
		}

		if (mirrorToBackend)
		{
			// The backend gets a closure over this save's map bytes; setting _stateSavePerformed
			// stops later ordinary saves from forcing a mirror.
			Backend.instance.SaveState(() => mapData, (id) => {
				if (Utils.DEBUG_MODE)
					Debug.Log("Map data saved with id: " + id);
			});
			_stateSavePerformed = true;
		}

		if (Utils.DEBUG_MODE)
			Debug.LogFormat("State saved in {0} ms", (DateTime.Now - saveStartTime).TotalMilliseconds);
	}

	private void WritePlayerVerificationObject(ES2Writer writer)
	{
		Player obj = GameController.playerManager.player;
		// An invalid player is replaced by a fresh Player carrying only the expected id, so the
		// map file still has a player object where VerifyPlayerObject reads one.
		if (!obj.IsValid())
		{
			Debug.LogErrorFormat("[Player] Player object is not valid! Expected id: {0}. Actual object: {1}",
				GameController.playerManager.playerId, obj);

			obj = new Player();
			obj.id = GameController.playerManager.playerId;
		}

		obj.WriteState(writer);
	}

	private void WriteSignatureVerification(ES2Writer writer)
	{
		var signatures = AntiHackHelper.GetAndroidSignatures();
		writer.Write(signatures);
	}

	private void WriteMetadata(string fileName, SavedStateMetadata metadata, int stateVersion, int gameVersion, bool flushImmediately = false) {
		try
		{
			// The file name only labels the in-memory settings; the bytes go to
			// _saveData.metaData.
			ES2Settings settings = CreateSettings(fileName, ES2Settings.SaveLocation.Memory);
			// Save header -----------------------------------------------------
			using (ES2Writer writer = ES2Writer.Create(settings))
			{
				writer.Write(stateVersion);
				writer.Write(gameVersion);
				metadata.WriteState(writer);
				writer.Save(false);
				_saveData.metaData = writer.stream.ReadAllBytes();
			}
			// With flushImmediately, the current metadata file is backed up and the plain bytes
			// are written straight to metaDataPath without a temp file.
			if (flushImmediately)
			{
				Utils.OverwriteFileIfNewer(_saveData.metaDataPath, _saveData.backupMetaDataPath);
				WriteStateBytes(_saveData.metaDataPath, _saveData.metaData, obfuscate: false);
			}
			// Only reached when serialization and the optional flush succeeded.
			this._lastSavedStateMetadata = metadata;
		}
		catch(Exception ex)
		{
			RollbackStateSave(ex);
		}
	}

	private IEnumerator SaveObjects<T>(ES2Writer writer, ICollection<T> objects) where T : SerializableObject
	{
		// A copy: the live set may change (a building placed) while the save runs across frames.
		return SaveObjects(writer, new List<T>(objects), objects.Count);
	}

	private IEnumerator SaveObjects<T>(ES2Writer writer, params T[] objects) where T : SerializableObject
	{
		// The array length is written as the count.
		return SaveObjects(writer, objects, objects.Length);
	}

	private IEnumerator SaveObjects<T>(ES2Writer writer, IEnumerable<T> objects, int count) where T : SerializableObject
	{
		// The first frame yield comes before anything is written.
		yield return null;
		// The serializer is looked up by the declared type T, so every object of the collection
		// goes through the one registered for T.
		ES2Type es2Type = ES2TypeManager.types[typeof(T)];
		Exception exception = null;
		int i = 0;
		// The count is written first; after a failed object the buffer is incomplete, but _failed
		// keeps it from being used.
		writer.Write(count);
		foreach (T o in objects)
		{
			try
			{
				es2Type.Write(o, writer);
			}
			catch (Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				RollbackStateSave(exception);
				break;
			}

			// With 4 per frame, yields after the 4th, 8th and later objects.
			if (++i % _objectsPerFrame == 0)
			{
				yield return GetYield();
			}
		}
	}

	private Coroutine ApplyStateSave(bool asyncIO)
	{
		// Returns null when already failed, so Save's yield continues at once and its _failed
		// check stops it.
		if (_failed)
			return null;
		if (asyncIO)
		{
			// Runs OnSaveFinished through StartCoroutineAsync and returns the Coroutine that Save
			// waits on.
			return this.StartCoroutineAsync(OnSaveFinished(true));
		}
		else
		{
			RunEnumerator(OnSaveFinished(true));
			return null;
		}
	}

	private void RollbackStateSave(Exception e)
	{
		// Stops a running save and deletes its temp files before logging the error.
		CancelSave(true);

		Debug.LogException(e);
		// Stays set until OnApplicationPause clears it on resume; Save and ResolveCloudConflict
		// check it.
		_failed = true;
		if (e is ForeignStateLeftException)
		{
			// we are in the middle of trick state save, reload it!
			Invoke(GameController.instance.ReloadGame, 0.05f);
		}
		else
		{
			// Switch to read-only only on write errors
			Events.Trigger(GameEvent.Type.GAME_STATE_NOT_SAVED, this);
		}
	}

	/// <summary>
	/// Always cancels the pending delayed SaveState; temp file cleanup runs only when a save
	/// coroutine was running and deleteFiles is true.
	/// </summary>
	private void CancelSave(bool deleteFiles)
	{
		CancelInvoke(SaveState);
		if (_saveRoutine != null)
		{
			StopCoroutine(_saveRoutine);
			_saveRoutine = null;
			if (deleteFiles)
				RunEnumerator(OnSaveFinished(false));
		}
	}

	private IEnumerator OnSaveFinished(bool success)
	{
		// One yield before any work; the caller's frame ends first.
		yield return null;
		if (success)
		{
			Exception exception = null;
			// Move chuncks from a temp file to the data folder.
			try
			{
				// Read-only slots write only the transient file.
				if (_saveData.isReadonly)
				{
					Utils.OverwriteFileIfNewer(_saveData.transientDataPath, _saveData.backupTransientDataPath);
					WriteStateBytes(_saveData.tmpTransientDataPath, _saveData.transientData, obfuscate: true);
					Utils.MoveFile(_saveData.tmpTransientDataPath, _saveData.transientDataPath, true);
				}
				else
				{
					// Each existing file is copied over its backup before the new bytes are
					// written, so the previous save survives a failed write.
					Utils.OverwriteFileIfNewer(_saveData.controllersDataPath, _saveData.backupControllersDataPath);
					Utils.OverwriteFileIfNewer(_saveData.mapDataPath, _saveData.backupMapDataPath);
					Utils.OverwriteFileIfNewer(_saveData.metaDataPath, _saveData.backupMetaDataPath);
					Utils.OverwriteFileIfNewer(_saveData.transientDataPath, _saveData.backupTransientDataPath);

					// Writes to temp paths first, then moves each over the real file; the first
					// exception skips all remaining steps.
					WriteStateBytes(_saveData.tmpControllersDataPath, _saveData.controllersData, obfuscate: true);
					WriteStateBytes(_saveData.tmpMapDataPath, _saveData.mapData, obfuscate: true);
					WriteStateBytes(_saveData.tmpMetaDataPath, _saveData.metaData, obfuscate: false);
					WriteStateBytes(_saveData.tmpTransientDataPath, _saveData.transientData, obfuscate: true);

					Utils.MoveFile(_saveData.tmpControllersDataPath, _saveData.controllersDataPath, true);
					Utils.MoveFile(_saveData.tmpMapDataPath, _saveData.mapDataPath, true);
					Utils.MoveFile(_saveData.tmpMetaDataPath, _saveData.metaDataPath, true);
					Utils.MoveFile(_saveData.tmpTransientDataPath, _saveData.transientDataPath, true);
				}
			}
			catch(Exception e)
			{
				Debug.LogErrorFormat("Failed to write state to files. Read only: {0}", _saveData.isReadonly);
				exception = e;
			}
			// Return to main thread for debug logs and callbacks
			yield return Ninja.JumpToUnity;
			// Reached on the main thread: success raises GAME_STATE_SAVED, while an error goes
			// through RollbackStateSave.
			if (exception == null)
			{
				Events.Trigger(GameEvent.Type.GAME_STATE_SAVED, this);
			}
			else
			{
				RollbackStateSave(exception);
			}
		}
		else
		{
			// Actually delete temp files
			try {
				// Cleanup after a cancelled save: removes the temp files and the in-memory
				// buffers.
				Utils.DeleteFile(_saveData.tmpControllersDataPath);
				Utils.DeleteFile(_saveData.tmpMapDataPath);
				Utils.DeleteFile(_saveData.tmpTransientDataPath);
				Utils.DeleteFile(_saveData.tmpMetaDataPath);
				// Free memory
				_saveData.Clear();
			} catch (Exception e) {
				Debug.LogException(e);
				Debug.LogErrorFormat("Failed to save state, but also failed to delete temp files. Read only: {0}", _saveData.isReadonly);
			}
		}
	}

	private IEnumerator ReadObjects<T>(StateReader reader, System.Action<T> hook) where T : SerializableObject
	{
		yield return null;
		Type type = typeof(T);
		// Mirrors SaveObjects: reads the count, then that many objects through the serializer for
		// T.
		int count = reader.Read<int>();
		if (Utils.DEBUG_MODE)
			Debug.Log("Reading objects for type: " + type);
		ES2Type es2Type = ES2TypeManager.types[type];
		Exception exception = null;
		for (int i = 0; i < count; i++)
		{
			try
			{
				object obj = es2Type.Read(reader.reader);
				if (hook != null)
					hook(Utils.Cast<T>(obj));
			}
			catch (Exception e)
			{
				exception = e;
			}
			if (exception != null)
			{
				// The first failing object fails initialization and stops the loop.
				OnInitializationError(exception);
				break;
			}

			// Yields after every fourth object, e.g. after indexes 3 and 7.
			if ((i + 1) % _objectsPerFrame == 0)
			{
				yield return GetYield();
			}
		}
	}

	private IEnumerator SaveObjectsState<KeyT, ValueT>(ES2Writer writer, Dictionary<KeyT, ValueT> objects)
		where ValueT : SerializableObject
	{
		yield return null;
		Exception exception = null;
		int i = 0;
		// Entries are written in dictionary order; the reader matches them by key, so that order
		// does not matter on reading.
		writer.Write(objects.Count);
		foreach (KeyValuePair<KeyT, ValueT> pair in objects)
		{
			try
			{
				writer.Write<KeyT>(pair.Key);
				pair.Value.WriteState(writer);
			}
			catch(Exception e)
			{
				// Logs the key before rolling back, so the failing object can be identified.
				Debug.LogErrorFormat("Failed to write object for key {0}, exception: {1}", pair.Key, e);
				Debug.LogException(e);
				exception = e;
			}

			if (exception != null)
			{
				RollbackStateSave(exception);
				break;
			}

			if (++i % _objectsPerFrame == 0)
			{
				yield return GetYield();
			}
		}
	}

	private IEnumerator ReadObjectsState<KeyT, ValueT>(StateReader reader, Dictionary<KeyT, ValueT> objects, SerializableObject dummyReader, System.Action<ValueT> hook = null)  where ValueT : SerializableObject
	{
		yield return null;
		int count = reader.Read<int>();
		Exception exception = null;
		for (int i = 0; i < count; i++)
		{
			try
			{
				KeyT key = reader.Read<KeyT>();
				// A registered key restores into the existing object and then runs the hook.
				if (objects.ContainsKey(key))
				{
					objects[key].ReadState(reader);
					if (hook != null)
						hook(Utils.Cast<ValueT>(objects[key]));
				}
				else if(dummyReader != null)
				{
					dummyReader.ReadState(reader);
				}
				else if (Utils.DEBUG_MODE)
				{
					Debug.LogErrorFormat("No object found for deserialization with key {0}", key);
				}
			}
			catch(Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				OnInitializationError(exception);
				break;
			}

			if ((i + 1) % _objectsPerFrame == 0)
			{
				yield return GetYield();
			}
		}
	}

	private SerializableObject[] ExtractComponents<T>(params GameObject[] objects) where T : SerializableObject
	{
		// One entry per GameObject, from GetComponentInChildren, which returns null where none is
		// found.
		SerializableObject[] components = new SerializableObject[objects.Length];
		int i = 0;
		foreach (GameObject o in objects)
			components[i++] = o.GetComponentInChildren<T>();
		return components;
	}


	public void InvalidateTransientState()
	{
		// Does nothing for slots without a transient file or after a failed save.
		if (_saveData.transientDataName != null && !_failed)
		{
			// Removes the transient data from each cloud provider, the local file, its backup and
			// the in-memory buffer.
			CloudSerializationProvider.instances.ForEach(csp => 
				csp.DeleteData(_saveData.transientDataName)
			);
			_saveData.Delete(_saveData.transientDataName);
			File.Delete(_saveData.backupTransientDataPath);
			_saveData.transientData = null;
		}
	}

	public void ResetGameState()
	{
		// Deletes by the default constant names, then all backups and every PlayerPrefs key.
		_saveData.Delete(SAVED_GAME_DATA);
		_saveData.Delete(SAVED_OBJECTS);
		_saveData.Delete(TRANSIENT_OBJECTS);
		_saveData.Delete(METADATA);

		File.Delete(_saveData.backupMapDataPath);
		File.Delete(_saveData.backupControllersDataPath);
		File.Delete(_saveData.backupMetaDataPath);
		File.Delete(_saveData.backupTransientDataPath);
		PlayerPrefs.DeleteAll();

		// The sound manager's object is destroyed before the scene reload.
		Destroy(SoundManager.instance.gameObject);

		// Loads LoadScene with NewScene set as the next level.
		Loader.levelToLoad = "NewScene";
		SceneManager.LoadScene("LoadScene");
	}

	public void OnBackendAvailable()
	{
		// mapData is null until a save has run, so nothing is pushed before the first save; as in
		// SaveState, a read-only (visited) map never reaches the backend.
		if (_needsBackendUpdate && !_saveData.isReadonly && _saveData.mapData != null)
	    {
	        // A local copy, so the closure keeps these bytes even if _saveData.mapData is replaced
	        // or cleared later.
	        byte[] mapData = _saveData.mapData;
	        Backend.instance.SaveState(() => mapData, (id) => {
		        if (Utils.DEBUG_MODE)
	        	    Debug.Log("Map data synced with backend");
	        });
	    }
	}

	public void OnBackendUnreachable()
	{

	}

	private static byte[] GetObfuscatorKey()
	{
		return Encoding.UTF8.GetBytes("OBFUSCATOR_KEY_PLACEHOLDER__");
	}

	public StateReader backwardCompatibleReader {
		// The reader from the last load; it has already left its using block when loading returns.
		get { return _stateReader; }
	}

	public DateTime lastSaveTime {
		// The last write time of the slot's map file, as reported by SaveData.
		get { return _saveData.GetLastWriteTime(_saveData.mapDataPath); }
	}

	public bool readOnly {
		get { return _saveData.isReadonly; }
	}

	public int stateVersion {
		// Falls back to the current state version when no slot is set.
		get { return _saveData != null ? _saveData.version : Utils.GetCurrentStateVersion(); }
	}

	public SaveData saveData {
		get { return _saveData; }
	}

	public SavedStateMetadata currentStateMetadata {
		// Built fresh from the live game on each call, not read from disk; lastSavedStateMetadata
		// holds what was written.
		get { return SavedStateMetadata.fromCurrentState(); }
	}

	public SavedStateMetadata lastSavedStateMetadata {
		get { return _lastSavedStateMetadata; }
	}

	/// <summary>
	/// Wraps an exception message taken from a Unity log callback, keeping the logged stack trace
	/// because this exception is created rather than thrown.
	/// </summary>
	public class GameSerializerException : Exception
	{
		private string _stackTrace;

		public GameSerializerException(string message, string stacktrace)
			: base(message)
		{
			_stackTrace = stacktrace;
		}

		public override string StackTrace
		{
			get { return _stackTrace; }
		}
	}

	public class MalformedStateException : Exception
	{
		/// <summary>
		/// The message reports the size read together with the file's current length and existence.
		/// </summary>
		public MalformedStateException(string filePath, long size) : this(string.Format("Can't read state from file {0}. Read size is {1}, the file size is {2}, exists {3}", filePath, size, new FileInfo(filePath).Length, File.Exists(filePath)))
		{
		}

		public MalformedStateException(string message) : base(message)
		{
		} 
	}

	/// <summary>
	/// RollbackStateSave handles this exception by reloading the game instead of raising
	/// GAME_STATE_NOT_SAVED.
	/// </summary>
	public class ForeignStateLeftException : InvalidOperationException
	{
		public ForeignStateLeftException() : base("Attempt to save main state, but foreign state is left on the map!")
		{
		}
	}
}
