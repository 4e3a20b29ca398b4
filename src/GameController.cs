using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SmartLocalization;
using Pathfinding.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Game controller is the main component that controlls all the game parts.
/// Game controller acts as a board of communication between different game parts.
/// </summary>
public class GameController : LazyMonoBehaviour, SerializableObject, BackendObserver
{
    public static GameController instance = null;

    /// <summary>
    /// Occurs when application focus is changed.
    /// </summary>
    public static event Action<bool> onApplicationPause = delegate { };

    #region State fields

    static DateTime _firstLaunchDate;
    static long _ticksFromLastPlay;
    static int _versionNumber;

    // Fields -----------------------------------------------

    [SerializeField]
    int _farmLevel;

    ProductBank _productBank = new ProductBank();
    string _farmName = "Blocky Farm";
    short _avatarIndex = 4;

    Dictionary<string, Person> _persons = new Dictionary<string, Person>();
    List<FarmAnimal> _animals = new List<FarmAnimal>();
    List<Pet> _pets = new List<Pet>();
    HashSet<Building> _buildings = new HashSet<Building>();
    List<Decoration> _decorations = new List<Decoration>();
    Dictionary<Vector3, ObstacleState> _obstacles = new Dictionary<Vector3, ObstacleState>();
    HashSet<FishingSector> _fishingSectors = new HashSet<FishingSector>();

    GameStats _stats = new GameStats();

    // Initialization
    Queue<Action<Action>> _seqInitializers = new Queue<Action<Action>>();

    // Other
    bool _firstLoad = true;
    bool _canHideHUD = true;

    BonusesManager _bonusesManager = new BonusesManager();

    // Recovery
    List<SaveData> _recoveryStates = new List<SaveData>();

    // Settings
    PlayerPreferences _playerPreferences = new PlayerPreferences();

    // Fake friend shop
    const int FAKE_FRIEND_SHOP_SIZE = 6;
    AsyncDataLoader<List<ShopBox>> _fakeFriendsShopItems;

    #endregion

    #region Objects

    Transform _city;

    Home _home;
    OrdersBoard _ordersBoard;
    EventsBoard _eventsBoard;
    FishingEventsBoard _fishingEventsBoard;
    PromoGuyStand _promoGuyStand;
    TimeLimitedOffersManager _discountsManager;
    TrainStation _trainStation;

    FarmLevelController _farmLevelController;
    FarmLoveController _farmLoveController;

    WeatherController _weatherController;
    PooController _pooController;

    Notifications _notifications;
    GameSettings _settings;
    SocialListManager _socialListManager;
    DutyController _dutyController;
    GameSerializer _serializer;

    DemoMode _demoMode;
    IntroMode _introMode;

    BackendManager _backendManager;

    Quests _quests;
    DailyRewards _dailyRewards;
    DiscoHummer _discoHummer;

    Silo _siloBuilding;
    Barn _barnBuilding;
    FishingStorage _fishingStorageBuilding;

    Gate _farmGate;
    Bridge _bridge;
    Well _well;
    TractorController _tractor;
    TrafficController _trafficController;

    Boat _boat;
    Fisherman _fisherman;

    MyRoadsideShop _roadsideShop;
    ForeignRoadsideShop _foreignRoadsideShop;
    AdsPoint _adsPoint;
    LikesController _likesController;

    Params _params;
    RemoteConfigController _remoteConfigController;
    StoreInventory _store;
    TimeSync _unbiasedTime;
    Map _map;
    PlayerManager _playerManager;
    FarmVisitorParking _parking;

    PostTutorialHelper _postTutorialHelper;

    Loader _loader;
    FarmerAtlas _atlas;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets a map object instance. That is the visible portion of the scene.
    /// </summary>
    /// <value>The map.</value>
    public static Map map { get { return instance._map; } }

    /// <summary>
    /// Instance of the structure that connects farm properties with a visitors parking.
    /// </summary>
    public static FarmVisitorParking parking { get { return instance._parking; } }

    /// <summary>
    /// Gets a reference to the farm level controller instance. 
    /// The level controller is responsible for increaesing the farm level.
    /// </summary>
    /// <value>The farm level controller.</value>
    public static FarmLevelController farmLevelController { get { return instance._farmLevelController; } }

    /// <summary>
    /// Gets a reference to the farm love controller instance. 
    /// </summary>
    /// <value>The farm love controller.</value>
    public static FarmLoveController farmLoveController { get { return instance._farmLoveController; } }

    /// <summary>
    /// Gets the weather controller.
    /// </summary>
    /// <value>The weather controller.</value>
    public static WeatherController weatherController { get { return instance._weatherController; } }

    /// <summary>
    /// Gets the poo controller.
    /// </summary>
    /// <value>The poo controller.</value>
    public static PooController pooController { get { return instance._pooController; } }

    /// <summary>
    /// Gets a reference to the notifications instance.
    /// </summary>
    /// <value>The notifications.</value>
    public static Notifications notifications { get { return instance._notifications; } }

    /// <summary>
    /// Gets a reference to the game settings instance.
    /// </summary>
    /// <value>The settings.</value>
    public static GameSettings settings { get { return instance._settings; } }

    /// <summary>
    /// Gets a reference to the class that manages the social activity.
    /// </summary>
    /// <value>The social lists manager.</value>
    public static SocialListManager socialListsManager { get { return instance._socialListManager; } }

    /// <summary>
    /// Gets a reference to the home building instance.
    /// </summary>
    /// <value>The home.</value>
    public static Home home { get { return instance._home; } }

    /// <summary>
    /// Gets the train orders board building instance.
    /// </summary>
    /// <value>The orders board.</value>
    public static OrdersBoard ordersBoard { get { return instance._ordersBoard; } }

    /// <summary>
    /// Gets a reference to the instance that manages the process of time limitted offers.
    /// </summary>
    /// <value>The Time limited offers manager.</value>
    public static TimeLimitedOffersManager timeLimitedOffersManager { get { return instance._discountsManager; } }

    /// <summary>
    /// Gets a reference to the daily quests instance.
    /// </summary>
    /// <value>The daily quests.</value>
    public static Quests dailyQuests { get { return instance._quests; } }

    /// <summary>
    /// Gets a reference to the daily rewards manager.
    /// </summary>
    /// <value>The daily rewards.</value>
    public static DailyRewards dailyRewards { get { return instance._dailyRewards; } }

    /// <summary>
    /// Gets a reference to the parameters manager instance.
    /// </summary>
    /// <value>The parameters.</value>
    public static Params parameters { get { return instance._params; } }

    /// <summary>
    /// Instance of the remote config controller.
    /// </summary>
    /// <value>The remote config controller.</value>
    public static RemoteConfigController remoteConfigController { get { return instance._remoteConfigController; } }

    /// <summary>
    /// Gets the farm gate object.
    /// </summary>
    /// <value>The farm gate.</value>
    public static Gate farmGate { get { return instance._farmGate; } }

    /// <summary>
    /// Gets a reference to the class that manages daily tasks instances.
    /// </summary>
    /// <value>The duty controller.</value>
    public static DutyController dutyController { get { return instance._dutyController; } }

    /// <summary>
    /// Gets or sets a reference to the tractor controller instance.
    /// </summary>
    /// <value>The tractor.</value>
    public static TractorController tractor { get { return instance._tractor; } set { instance._tractor = value; } }
    public DiscoHummer discoHummer { get { return _discoHummer; } }

    /// <summary>
    /// Gets a reference to the gameobject class that provides interaction with the game store.
    /// </summary>
    /// <value>The store.</value>
    public static StoreInventory store { get { return instance._store; } }

    /// <summary>
    /// Instance of the traffic controller component.
    /// The traffic controller implements a simple mechanism for preventing airplanes collisions.
    /// </summary>
    /// <value>The traffic controller.</value>
    public static TrafficController trafficController { get { return instance._trafficController; } }

    /// <summary>
    /// Gets or sets the name of the farm.
    /// </summary>
    /// <value>The name of the farm.</value>
    public static string farmName { get { return instance._farmName; } set { instance._farmName = value; } }

    /// <summary>
    /// Gets or sets the avatar index.
    /// </summary>
    /// <value>The avatar index.</value>
    public static short avatarIndex { get { return instance._avatarIndex; } set { instance._avatarIndex = value; } }

    /// <summary>
    /// Gets a reference to the board in the city that shows current events onfo at the farm.
    /// Events do not effect the gameplay directly, however they can increase farm love and loot probability.
    /// </summary>
    /// <value>The events board.</value>
    public static EventsBoard eventsBoard { get { return instance._eventsBoard; } }

    /// <summary>
    /// Gets the fishing events board.
    /// Fishing events increase fishing loot probability.
    /// </summary>
    /// <value>The fishing events board.</value>
    public static FishingEventsBoard fishingEventsBoard { get { return instance._fishingEventsBoard; } }

    /// <summary>
    /// Gets a reference to the stand where the promo guy stays after he was hidden from the palyer.
    /// </summary>
    /// <value>The promo guy stand.</value>
    public static PromoGuyStand promoGuyStand { get { return instance._promoGuyStand; } }

    /// <summary>
    /// Gets a reference to the trainstation.
    /// </summary>
    /// <value>The train station.</value>
    public static TrainStation trainStation { get { return instance._trainStation; } }

    /// <summary>
    /// Gets a reference to the silo building instance.
    /// </summary>
    /// <value>The silo building.</value>
    public static Silo siloBuilding { get { return instance._siloBuilding; } }

    /// <summary>
    /// Gets a reference to the barn building instance.
    /// </summary>
    /// <value>The barn building.</value>
    public static Barn barnBuilding { get { return instance._barnBuilding; } }

    /// <summary>
    /// Gets a reference to the fishing storage building instance.
    /// </summary>
    /// <value>The fishing storage building.</value>
    public static FishingStorage fishingStorageBuilding { get { return instance._fishingStorageBuilding; } }

    /// <summary>
    /// Gets a refrence to the bridge that connects the farm and the lake.
    /// </summary>
    /// <value>The bridge.</value>
    public static Bridge bridge { get { return instance._bridge; } }

    /// <summary>
    /// Gets a refrence to the well.
    /// </summary>
    /// <value>The well.</value>
    public static Well well { get { return instance._well; } }

    /// <summary>
    /// Gets the player manager instance.
    /// </summary>
    /// <value>The player manager.</value>
    public static PlayerManager playerManager { get { return instance._playerManager; } }

    /// <summary>
    /// Gets a reference to the my roadside shop instance.
    /// </summary>
    /// <value>The roadside shop.</value>
    public static MyRoadsideShop roadsideShop { get { return instance._roadsideShop; } }

    /// <summary>
    /// Gets a reference to the foreign roadside shop instance.
    /// </summary>
    /// <value>The foreign roadside shop.</value>
    public static ForeignRoadsideShop foreignRoadsideShop { get { return instance._foreignRoadsideShop; } }


    public static AdsPoint adsPoint { get { return instance._adsPoint; } }
    public static LikesController likesController { get { return instance._likesController; } }

    /// <summary>
    /// Gets a reference to all animals on the farm.
    /// </summary>
    public static List<FarmAnimal> animals { get { return instance._animals; } }

    /// <summary>
    /// Gets a reference to all pets on the farm.
    /// </summary>
    /// <value>The animals.</value>
    public static List<Pet> pets { get { return instance._pets; } }

    /// <summary>
    /// Gets a reference to all buildings on the farm.
    /// Buildings have functionality that allows to store some items.
    /// </summary>
    public static HashSet<Building> buildings { get { return instance._buildings; } }

    /// <summary>
    /// Gets a reference to all decorations objects on the farm.
    /// </summary>
    public static List<Decoration> decorations { get { return instance._decorations; } }

    /// <summary>
    /// Gets a reference to all obstacles on the farm.
    /// Obstacles are parts of the landscape that can be removed.
    /// </summary>
    public static Dictionary<Vector3, ObstacleState> obstacles { get { return instance._obstacles; } }

    /// <summary>
    /// Sectors of the lake for fishing.
    /// </summary>
    public static HashSet<FishingSector> fishingSectors { get { return instance._fishingSectors; } }

    /// <summary>
    /// Gets the count of present obstacles.
    /// </summary>
    /// <value>The obstacles count.</value>
    public static int obstaclesCount
    {
        get { return obstacles.Values.Count(o => !o.isDestroyed); }
    }

    /// <summary>
    /// Gets the number of removed obstacles.
    /// </summary>
    /// <value>The removed obstacles count.</value>
    public static int removedObstaclesCount
    {
        // Destroyed but not yet removed. Only these still occupy the map as debris.
        get { return obstacles.Values.Count(o => o.isDestroyed && !o.isRemoved); }
    }

    /// <summary>
    /// Gets a reference to the demo mode controller instance.
    /// </summary>
    /// <value>The demo mode.</value>
    public static DemoMode demoMode { get { return instance._demoMode; } }

    /// <summary>
    /// Gets a reference to the intro mode controller instance.
    /// </summary>
    /// <value>The intro mode.</value>
    public static IntroMode introMode { get { return instance._introMode; } }

    /// <summary>
    /// Returns true if the game is initial loaded state.
    /// </summary>
    /// <value><c>true</c> if this instance is initial load; otherwise, <c>false</c>.</value>
    public static bool isInitialGameLoad { get { return instance._firstLoad; } }

    /// <summary>
    /// Gets a reference to the game statistics instance.
    /// </summary>
    /// <value>The stats.</value>
    public static GameStats stats { get { return instance._stats; } }

    /// <summary>
    /// Gets a reference to the instance that manages the time on the server.
    /// </summary>
    /// <value>The unbiased time.</value>
    public static TimeSync unbiasedTime { get { return instance._unbiasedTime; } }


    /// <summary>
    /// Gets a reference to the control system of products until game state is saved.
    /// </summary>
    /// <value>The product bank.</value>
    public static ProductBank productBank { get { return instance._productBank; } }

    /// <summary>
    /// Gets the bonuses manager.
    /// </summary>
    /// <value>The bonuses.</value>
    public static BonusesManager bonuses
    {
        get
        {
            return instance._bonusesManager;
        }
    }

    /// <summary>
    /// Gets a FarmerAtlas instance.
    /// </summary>
    /// <value>The farmer atlas.</value>
    public static FarmerAtlas farmerAtlas { get { return instance._atlas; } }


    /// <summary>
    /// Sets a value indicating whether this <see cref="GameController"/> is paused.
    /// </summary>
    /// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
    public static void SetPaused(bool paused)
    {
        Time.timeScale = paused ? 0 : 1;
        SoundManager.instance.SetMute(paused);
    }

    /// <summary>
    /// Flag indicating whether this game state writing is prohibited.
    /// Used when a foreign player visits your farm, you can see but cannot change anything at the farm.
    /// </summary>
    /// <value><c>true</c> if this instance is in readonly mode; otherwise, <c>false</c>.</value>
    public static bool readonlyMode
    {
        get
        {
            // Also true before any serializer exists, so nothing can write state during early
            // init.
            return instance._serializer == null || instance._serializer.readOnly;
        }
    }

    /// <summary>
    /// Gets a flag indicating whether the player is allowed to see the achievement icon on HUD.
    /// </summary>
    public static bool showAchievements
    {
        get { return farmLevel >= 4; }
    }

    /// <summary>
    /// Gets a flag indicating whether the player is allowed to see the social features button.
    /// </summary>
    public static bool showSocialFeatures
    {
        get { return farmLevel >= socialMinLevel; }
    }

    /// <summary>
    /// Gets the minimal level for social features unlocking.
    /// </summary>
    /// <value>The minimum level for social features unlocking.</value>
    public static int socialMinLevel
    {
        get { return Params.GetGeneralGameParam<int>("SOCIAL_MIN_LEVEL"); }
    }

    #endregion

    #region Debug

    public void TestDuties()
    {
        DutyGenerator.Test();
    }

    public void TestFish()
    {
        serializer.enabled = false;

        // Upgrade all sectors
        FishingRod[] rods = { new MasterRod(), new AdvancedRod() };
        Lure lure = new PurpleLure();

        foreach (FishingRod rod in rods)
        {
            // Upgrade rod to maximum
            while (FishingRegistry.instance.UpgradeFishingRod(rod.GetType()))
            {
            }

            foreach (FishingSector sector in _fishingSectors)
            {
                // Upgrade sector
                sector.UpgradeTo(sector.GetMaxLevel());

                // Generate 10 fishes
                for (int i = 0; i < 10; ++i)
                {
                    Fish fish = sector.GetFish(rod, lure);
                    Debug.LogWarningFormat("Generated fish {0}", fish.ToString());
                }
            }
        }
    }

    #endregion

    #region Lifecycle

    protected override void Awake()
    {
        if (Utils.consoleEnabled)
        {
            Commands.EnableCommands();
            Commands.EnableCheats();
        }
        else
        {
            Destroy(GameObject.Find("Canvas/Console"));
        }

        // Initialize the game state
        PrepareToLoad(GameEvent.Type.GAME_INIT);
        GameSerializer.RegisterController(this, true);
        GameSerializer.RegisterController(_stats);

        Application.targetFrameRate = 60;

        if (Utils.DEBUG_MODE)
        {
            Debug.Log("DPI: " + Screen.dpi);
        }

        // Destroy excess instances
        if (instance != null && instance != this)
        {
            Destroy(instance);
        }

        instance = this;

        _params = Utils.GetOrAddComponent<Params>(gameObject);
        _remoteConfigController = Utils.GetOrAddComponent<RemoteConfigController>(gameObject);

        InstancesLimitManager.Init();

        Storage.Init();

        // Instantiate the singletons
        FishingRegistry reg = FishingRegistry.instance;
        GlobalEventMetrics metrics = GlobalEventMetrics.instance;

        // Fake friend stock is regenerated after 86400 s, one day.
        _fakeFriendsShopItems = new AsyncDataLoader<List<ShopBox>>(GenerateFakeFriendShopItems, Utils.DAY);

        base.Awake();
    }

    protected override void InitRemoteProperties()
    {
        base.InitRemoteProperties();

        Shop.instance.InitPrices();
        RecipesManager.Init();

        _atlas = new FarmerAtlas();
    }

    #endregion

    #region Initialization

    protected override int GetInitStepsCount()
    {
        // Must match the number of GetYield progress steps reported in Initialize.
        return 3;
    }

    protected override IEnumerator Initialize()
    {
        // Show version
        if (Utils.DEBUG_MODE)
        {
            Debug.Log("Initializing the game");
        }

        Debug.LogFormat("Game version: {0}", GetVersionString());

        GameObject loaderCanvas = GameObject.Find("LoaderCanvas");

        if (loaderCanvas != null)
        {
            _loader = loaderCanvas.GetComponentInChildren<Loader>();
        }

        // Start connection and wait for a while trying to connect
        yield return Backend.instance.InitializeServerConnection(null);

        _unbiasedTime = Utils.GetOrAddComponent<TimeSync>(gameObject);

        yield return _unbiasedTime.SyncWithNetwork();

        _map = GameObject.Find("/PlayArea").GetComponent<Map>();
        _dutyController = GetComponent<DutyController>();
        _discountsManager = GetComponent<TimeLimitedOffersManager>();
        _dailyRewards = GetComponent<DailyRewards>();
        _store = GetComponent<StoreInventory>();
        _pooController = GetComponent<PooController>();
        _notifications = GetComponent<Notifications>();
        _settings = GetComponent<GameSettings>();
        _socialListManager = GetComponent<SocialListManager>();
        _postTutorialHelper = Utils.GetOrAddComponent<PostTutorialHelper>(gameObject);

        yield return GetYield();

        _parking = GameObject.Find("Board/Parking").GetComponent<FarmVisitorParking>();
        _farmGate = GameObject.Find("Board/Gate").GetComponent<Gate>();

        Transform buildingsTransform = GameObject.Find("/Buildings").transform;
        _home = buildingsTransform.Find("Home").GetComponent<Home>();
        _ordersBoard = buildingsTransform.Find("OrdersBoard").GetComponent<OrdersBoard>();
        _trainStation = buildingsTransform.Find("Train Station").GetComponent<TrainStation>();
        _siloBuilding = buildingsTransform.Find("Silo").GetComponent<Silo>();
        _barnBuilding = buildingsTransform.Find("Barn").GetComponent<Barn>();
        _fishingStorageBuilding = buildingsTransform.Find("FishingStorage").GetComponent<FishingStorage>();
        _roadsideShop = buildingsTransform.Find("Market").GetComponentInChildren<MyRoadsideShop>();
        _bridge = buildingsTransform.Find("Bridge").GetComponent<Bridge>();
        _well = buildingsTransform.Find("Well").GetComponent<Well>();
        _fisherman = buildingsTransform.Find("Fisherman").GetComponent<Fisherman>();
        _boat = buildingsTransform.Find("Boat").GetComponent<Boat>();

        Transform lake = GameObject.Find("/Lake").transform;

        _foreignRoadsideShop = buildingsTransform.Find("Market").GetComponentInChildren<ForeignRoadsideShop>();
        _adsPoint = buildingsTransform.Find("PostBox").GetComponent<AdsPoint>();
        _discoHummer = buildingsTransform.GetComponentInChildren<DiscoHummer>(true);
        _likesController = Utils.GetOrAddComponent<LikesController>(gameObject);
        _trafficController = GetComponent<TrafficController>();
        _weatherController = GetComponent<WeatherController>();
        _city = GameObject.Find("/City").transform;

        _eventsBoard = _city.Find("City/EventsBoard").GetComponent<EventsBoard>();
        _fishingEventsBoard = lake.transform.Find("EventsBoard").GetComponent<FishingEventsBoard>();
        _promoGuyStand = GameObject.Find("Board/PromoGuyStand").GetComponent<PromoGuyStand>();

        _quests = GetComponent<Quests>();
        _quests.onBeginQuestStart = q => { _parking.StartVisit(q); UIController.hud.UpdateQuestButtons(); };
        _quests.onStartedQuestLoaded = q => { _parking.StartVisit(q); };
        _quests.onQuestStarted = q => UIController.hud.UpdateQuestButtons();
        _quests.onQuestUpdated += q => UIController.hud.UpdateQuestButtons();
        // The visitor stays parked only if the replacing quest is prioritized and in the same
        // category. Otherwise the old quest's visit ends.
        _quests.onQuestRemoved += (oldQuest, newQuest) =>
        {
            UIController.hud.UpdateQuestButtons();

            // Check if stop visit
            bool sameCategory = (newQuest != null && newQuest.categoryName.Equals(oldQuest.categoryName));

            if (newQuest == null || !sameCategory ||
                (sameCategory && !newQuest.isPrioritized))
                _parking.EndVisit(oldQuest);
        };

        // Listen for day change and quest completion 
        _dutyController.onDaylightStarted += () =>
        {
            UIController.hud.SetFarmersDiaryBadgeActive(true);

            // Skip new day panel on first day
            if (_dutyController.gameDayNumber > 1 || GameController.farmLevel > 5)
                RunWhen(UIController.instance.ShowNewDayPanel, () => { return _playerManager.IsCurrentPlayerMe() && isGameLoaded; },
                        1f);
            else
                Invoke(UIController.instance.ShowNewDayPanel, 2f);
        };

        _dutyController.onDutyUpdated += (duty) =>
        {
            if (duty.IsCompleted())
            {
                UIController.hud.SetFarmersDiaryBadgeActive(true);
            }

            UIController.hud.dailyTaskIndicator.AnimateTask(duty);
        };

        _dutyController.onRewardCollected += () =>
        {
            UIController.hud.SetFarmersDiaryBadgeActive(_dutyController.HasReward());
        };
        
        // SmartLoc
        yield return GetYield();
        LanguageManager lm = LanguageManager.Instance;

        yield return GetYield();
        Achievements acm = Achievements.instance;

        _playerManager = Utils.GetOrAddComponent<PlayerManager>(gameObject);

        // Initialize the dictionary with person names
        Dictionary<string, object> questVisitorDescriptions = GameController.parameters.GetSheet("QuestVisitorDescriptions");
        foreach (string visitorName in questVisitorDescriptions.Keys)
        {
            // Every key in the QuestVisitorDescriptions sheet needs a matching
            // City/Visitors/Visitor<name> object, or Find returns null and this line throws.
            _persons[visitorName] = new Person(visitorName, _city.Find("Visitors/Visitor" + visitorName).GetComponent<FarmVisitor>());
        }

        _persons["PromoGuy"] = new Person("PromoGuy", GameObject.Find("Board/PromoGuy").GetComponent<FarmVisitor>());

        Events.Register(OnAnotherPlayerConnected, GameEvent.Type.ANOTHER_DEVICE_PLAYING);
        Events.Register(AskForRating, GameEvent.Type.LOVE_COLLECTED, GameEvent.Type.QUEST_FINISHED);

        Events.Register(OnSerializerResult, GameEvent.Type.GAME_STATE_SAVED, GameEvent.Type.GAME_STATE_NOT_SAVED);
    }

    #endregion

    #region Post load initializers

    void SetupPostInitializers()
    {
    }

    #endregion

    #region LazyMonoBehaviour implementation

    protected override void OnGameInitialized()
    {
        if (Utils.DEBUG_MODE)
        {
            Debug.Log("OnGameInitialized");
        }

        _farmLevelController = UIController.hud.farmLevelIndicator.GetComponent<FarmLevelController>();
        _farmLoveController = UIController.hud.farmLoveIndicator.GetComponentInChildren<FarmLoveController>();

        // Load first available save or create blank state at first run
        SetupPostInitializers();

        PrepareToLoad(GameEvent.Type.STATE_LOAD);

        if (Loader.demoMode)
        {
            Debug.Log("Loading demo");

            _farmLevel = 45;
            _farmLevelController.OnDemoStarted(_farmLevel);
            _demoMode = gameObject.AddComponent<DemoMode>();
        }
        else
        {
            // Builds the ordered recovery list. It holds the primary save's backup files first and
            // the external save second. Only files that exist are queued, and they are marked not
            // to sync with the cloud.
            SaveData primary = GameSerializer.DefaultSaveData();

            var primaryBackup = new SaveData(
                System.IO.Path.GetFileName(primary.backupMapDataPath),
                System.IO.Path.GetFileName(primary.backupControllersDataPath),
                System.IO.Path.GetFileName(primary.backupTransientDataPath),
                System.IO.Path.GetFileName(primary.backupMetaDataPath), false);

            AddBackupSaveData(primaryBackup);

            SaveData external = GameSerializer.DefaultExternalSaveData();
            AddBackupSaveData(external);

            SaveData saveData = null;
            // The primary save wins when present. Otherwise the first recovery candidate is
            // consumed here, so OnSerializerInitializationError continues with the next one.
            if (primary.Exists())
            {
                saveData = primary;
            }
            else if (_recoveryStates.Count > 0)
            {
                saveData = Utils.RemoveAndGet(_recoveryStates, 0);
            }

            // With no save anywhere, the intro starts from level 0. The serializer is only created
            // once the intro finishes, in OnIntroFinished.
            if (saveData == null)
            {
                // Start intro
                _farmLevel = 0;

                if (_introMode != null)
                {
                    Destroy(_introMode);
                }

                _introMode = gameObject.AddComponent<IntroMode>();

                Events.Register(OnIntroFinished, GameEvent.Type.INTRO_FINISHED);
                // Only a brand-new farm gets today's date as its first launch date. Loaded farms
                // get it from ReadState.
                _firstLaunchDate = Utils.CurrentTimeUtc().Date;
            }
            else
            {
                StartInitialStateLoad(saveData);
            }
        }

        OnGameLoadStarted();
    }


    protected override void OnStateLoaded()
    {
        base.OnStateLoaded();

        /* Mark obstactes as removed; 
         * We have to show crashed buildings or prepare for building repair.
         */
        Utils.ForEach(obstacles, o => o.Value.OnGameStateLoaded());

        if (Utils.DEBUG_MODE)
        {
            Debug.LogFormat("OnStateLoaded");
        }

        // Open phase GameLoad
        initPhase = GameEvent.Type.GAME_LOAD;
        NotifyIfCompleted();
    }

    private void AddBackupSaveData(params SaveData[] saveData)
    {
        foreach (var data in saveData)
        {
            if (data.Exists())
            {
                data.syncWithCloud = false;
                _recoveryStates.Add(data);
            }
        }
    }

    private void StartInitialStateLoad(SaveData saveData)
    {
        PrepareToLoad(GameEvent.Type.STATE_LOAD, saveData != null);

        // If a backend manager already exists but is not yet initialized, it is notified that an
        // object was created.
        if (_backendManager != null && !_backendManager.IsInitialized())
        {
            OnObjectCreated();
        }

        _serializer = gameObject.AddComponent<GameSerializer>();

        _serializer.onInitError = OnSerializerInitializationError;

        _serializer.onReady += OnSerializerInitialized;

        if (saveData != null)
        {
            _serializer.SetSaveData(saveData);
        }
    }

    private void OnGameLoadStarted()
    {
        _backendManager = gameObject.AddComponent<BackendManager>();

        if (Panel.IsShowing<Panel>() && !Panel.current.IsPriorityPanel())
        {
            Panel.DismissCurrent(true);
        }
    }

    /// <summary>
    /// Raises the serializer initialization error event.
    /// </summary>
    /// <param name="exception">Exception.</param>
    void OnSerializerInitializationError(Exception exception)
    {
        // On a serializer init failure, the next recovery candidate is tried in order: primary
        // backup first, then external. An AccessViolationException, or running out of candidates,
        // stops the chain and shows the farm state panel instead.
        if (_recoveryStates.Count == 0 || exception is System.AccessViolationException)
        {
            _recoveryStates.Clear();
            UIController.instance.ShowFarmStatePanel(exception);
        }
        else
        {
            SaveData saveData = Utils.RemoveAndGet(_recoveryStates, 0);
            StartInitialStateLoad(saveData);
        }
    }

    /// <summary>
    /// Raises the load other farm error event.
    /// </summary>
    void OnLoadOtherFarmError(Player player)
    {
        Invoke(() =>
        {
            UIController.instance.CreatePanel<AlertDialog>(Prefabs.UI_ALERT_DIALOG, p =>
            {
                p
                .SetDefaultText(Utils.GetLocalized("Panel.FarmState.UnableShort"))
                .SetPositiveButtonText(Utils.GetLocalized("Panel.FarmState.GoBack"))
                .AddDismissListener(panel => LoadBackAfterError(player))
                .SetPriorityPanel(true)
                .Show();
            });
        }, 0.05f);
    }

    /// <summary>
    /// Raises the serializer result event.
    /// </summary>
    /// <param name="ev">Ev.</param>
    void OnSerializerResult(GameEvent ev)
    {
        if (ev.type == GameEvent.Type.GAME_STATE_SAVED)
        {
            UIController.hud.saveFailButton.gameObject.SetActive(false);
        }
        else
        {
            UIController.hud.saveFailButton.gameObject.SetActive(true);
            UIController.instance.ShowDeviceStorageFullAlert();
        }
    }

    void LoadBackAfterError(Player player)
    {
        if (playerManager.IsMe(player))
            ReloadGame();
        else
            LoadBackMyFarm();
    }

    bool WebRequestErrorHandler(UnityWebRequest r, Player player)
    {
        OnLoadOtherFarmError(player);
        return true;
    }

    /// <summary>
    /// Runs each time a serializer becomes ready. On the initial load it applies one-time data
    /// migrations keyed on the saved state version. It then points the serializer at the default
    /// save, so a state recovered from a backup is saved back to the primary location, and it drops
    /// the remaining recovery candidates.
    /// </summary>
    private void OnSerializerInitialized()
    {
        if (isInitialGameLoad)
        {
            // Saves at or before 1027 get 6 tomatoes if the farm level already unlocks them. The
            // silo is woken first so that Collect has a live storage to add to.
            if (_serializer.stateVersion <= 1027)
            {
                Tomato tomato = new Tomato();
                if (_farmLevel >= tomato.GetMinLevel())
                {
                    Storage.silo.AwakeForceMode();

                    tomato.Collect(6);
                }
            }

            // Saves older than 1264 get 6 lettuce and 6 rice, each gated by its unlock level. They
            // also get the days-played achievement synced from stats.
            if (_serializer.stateVersion < 1264)
            {
                Lettuce lettuce = new Lettuce();
                if (_farmLevel >= lettuce.GetMinLevel())
                {
                    Storage.silo.AwakeForceMode();

                    lettuce.Collect(6);
                }

                Rice rice = new Rice();
                if (_farmLevel >= rice.GetMinLevel())
                {
                    Storage.silo.AwakeForceMode();

                    rice.Collect(6);
                }

                Achievements.instance.UpdateProgress("Player.DaysPlayed", Convert.ToInt32(stats.playerStats.day));
            }

            _serializer.SetSaveData(GameSerializer.DefaultSaveData());
            _recoveryStates.Clear();
        }

        // Try to find and correct abandoned obstacles
        if (_serializer.stateVersion < 107)
        {
            var presentObstacleIds = new HashSet<Vector3>(
                obstacles.Values.Where(s => !s.isDestroyed)
                 .Select(s => s.instance.transform.position)
            );

            Utils.ForEach(obstacles.Values, obstacle =>
            {
                Vector3 obstacleId = obstacle.id;
                if (presentObstacleIds.Contains(obstacleId))
                {
                    obstacle.SetDestroyed(true);
                    obstacle.SetPresent();
                }
                else
                {
                    obstacle.SetDestroyed(true);
                }
            });
        }
    }
    
    /// <summary>
    /// Moves to post-load only if the backend is already up. Otherwise OnBackendInitialized makes
    /// the same transition later. Whichever of the two finishes second advances the phase.
    /// </summary>
    protected override void OnGameLoaded()
    {
        if (Utils.DEBUG_MODE)
        {
            Debug.Log("OnGameLoaded");
        }

        // If only the server is initialized advance to the next balance phase
        if (_backendManager.IsInitialized())
        {
            if (Utils.DEBUG_MODE)
                Debug.Log("Backend initialized, switch to post load");

            initPhase = GameEvent.Type.GAME_POST_LOAD;
        }
        else if (Utils.DEBUG_MODE)
        {
            Debug.Log("Backend not ready yet");
        }

        if (_firstLoad)
        {
            // Initialize fields
            _stats.StartMonitoring();
        }

        if (_playerManager.IsCurrentPlayerMe())
        {
            // initialize instances limitation manager after all objects available and populated with data
            InstancesLimitManager.OnGameLoaded();

            // Init Offers
            Shop.OnGameLoaded();
        }

        // Prevent collisions with vehicles
        Physics.IgnoreLayerCollision(
            LayerMask.NameToLayer("Vehicle"), LayerMask.NameToLayer("IgnoringVehicles"), true);

        if (initPhase == GameEvent.Type.GAME_POST_LOAD)
        {
            // Deferred by a frame so that completion is checked after the current load callbacks
            // finish.
            RunNextFrame(() => NotifyIfCompleted());
        }
    }

    /// <summary>
    /// Creates the serializer that was skipped while the intro ran. Once it is ready, quests are
    /// initialized and the map space of the remaining obstacles and all buildings is released. The
    /// navigation graph is then rescanned so paths match the freshly built farm.
    /// </summary>
    void OnIntroFinished(GameEvent ev)
    {
        Destroy(_introMode);
        _introMode = null;

        _serializer = gameObject.AddComponent<GameSerializer>();

        _serializer.onInitError = OnSerializerInitializationError;

        _serializer.onReady += _quests.PostLoadInitialize;
        _serializer.onReady += OnSerializerInitialized;

        _serializer.onReady += () =>
        {
            // Passing false to UpdateReservedSpaceOnMap is expected to release the reserved space.
            Utils.ForEach(obstacles.Values.Where(os => !os.isDestroyed), os => os.instance.UpdateReservedSpaceOnMap(false));
            Utils.ForEach(buildings, b => b.UpdateReservedSpaceOnMap(false));

            map.RescanNavigationGraph();
        };

        _farmLoveController.RefreshLove();

        SoundManager.instance.PlayMusic(true);
    }

    /// <summary>
    /// Counterpart to OnGameLoaded: post-load starts only if the game load phase has already
    /// completed.
    /// </summary>
    protected override void OnBackendInitialized()
    {
        if (Utils.DEBUG_MODE)
        {
            Debug.Log("Server initialized");
        }

        // Advance to the next phase of balance definitions
        if (IsPhaseCompleted(GameEvent.Type.GAME_LOAD))
        {
            if (Utils.DEBUG_MODE)
                Debug.Log("Game is loaded, start post load");

            initPhase = GameEvent.Type.GAME_POST_LOAD;
            RunNextFrame(() => NotifyIfCompleted());
        }
        else if (Utils.DEBUG_MODE)
        {
            Debug.LogFormat("Game not loaded yet: {0}%", displayProgress);
        }

        BackendManager.instance.RegisterCallbacks(this);
    }

    public void OnBackendAvailable()
    {
        if (isGameLoaded && playerManager.IsCurrentPlayerMe() && store.purchasingAvailable)
        {
            timeLimitedOffersManager.Initialize(() => { });
        }
    }

    public void OnBackendUnreachable()
    {
    }

    /// <summary>
    /// Clears the init phase and runs the queued first-load initializers once. On later loads of
    /// the player's own farm it animates products collected since the last save instead. _firstLoad
    /// is cleared last so both branches see the first-load state.
    /// </summary>
    protected override void OnGamePostLoad()
    {
        DisposeLoader();

        // Close all phases of game loading stages
        initPhase = GameEvent.Type.NONE;

        if (Utils.DEBUG_MODE)
        {
            Debug.Log("OnGamePostLoad");
        }

        playerManager.OnGameReadyToPlay();

        bool isCurrentPlayerMe = playerManager.IsCurrentPlayerMe();

        if (isCurrentPlayerMe && store.purchasingAvailable)
        {
            timeLimitedOffersManager.Initialize(() => { });
        }

        // On the first load run initial sequence
        if (_firstLoad)
        {
            if (!introMode)
                SoundManager.instance.PlayMusic();

            RunSequentialInitializers();
        }
        else if (isCurrentPlayerMe)
        {
            productBank.AnimateCollect();
        }

        _firstLoad = false;

        if (!BackendManager.IsBackendAvailable && Utils.consoleEnabled)
        {
            var ui = GameObject.Find("Canvas/Console").GetComponentInChildren<Wenzil.Console.ConsoleUI>();
            ui.OpenConsole();
            ui.OnSubmit(Commands.NetStat.name);
        }
    }

    /// <summary>
    /// Another device using the same account id stops saving here and forces a quit. Events older
    /// than MAX_KICK_EVENT_DELAY, and events from this same install (same localId), are ignored.
    /// </summary>
    void OnAnotherPlayerConnected(GameEvent ev)
    {
        BackendEvent backendEvent = ev.GetObject<BackendEvent>();
        TimeSpan delay = Utils.CurrentTime() - backendEvent.publishTime;

        if (Utils.DEBUG_MODE)
        {
            Debug.LogFormat("Kick event received with publish time {0}, span: {1}s", backendEvent.publishTime, delay.TotalSeconds);
        }

        Player publisher = backendEvent.player;

        if (publisher == null)
        {
            Debug.LogErrorFormat("No player object associated with {0} event", ev.type);
            return;
        }

        if (delay.TotalSeconds > Values.MAX_KICK_EVENT_DELAY)
            return;

        // Ignore my events
        if (publisher.localId == playerManager.player.localId)
            return;

        if (publisher.id == playerManager.player.id)
        {
            // Saving is disabled before the alert so this device cannot overwrite the other
            // device's progress.
            serializer.enabled = false;

            UIController.instance.ShowAlert(Utils.GetLocalized("Panel.Settings.AnotherDevicePlaying"),
                                            Utils.GetLocalized("UI.Quit"), d =>
            {
                Application.Quit();
            });
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Events.Unregister(OnIntroFinished, GameEvent.Type.INTRO_FINISHED);
        Events.Unregister(OnAnotherPlayerConnected, GameEvent.Type.ANOTHER_DEVICE_PLAYING);
        Events.Unregister(AskForRating, GameEvent.Type.LOVE_COLLECTED, GameEvent.Type.QUEST_FINISHED);
        Events.Unregister(OnSerializerResult, GameEvent.Type.GAME_STATE_SAVED, GameEvent.Type.GAME_STATE_NOT_SAVED);

        if (BackendManager.instance)
        {
            BackendManager.instance.UnregisterCallbacks(this);
        }

        // The static event is cleared so that subscribers from a destroyed scene are not kept
        // alive or called after a reload.
        onApplicationPause = delegate { };
    }

    #endregion

    /// <summary>
    /// Runs the sequential initializers.
    /// </summary>
    private void RunSequentialInitializers()
    {
        if (_seqInitializers.Count > 0)
        {
            Invoke(() =>
            {
                _seqInitializers.Dequeue()(RunSequentialInitializers);
            }, 0.05f);
        }
    }

    #region Public methods

    /// <summary>
    /// Reloads the game.
    /// </summary>
    public void ReloadGame()
    {
        // Events are reset before the scene reload so that handlers bound to the outgoing scene's
        // objects are not called.
        DisposeLoader();

        // Clear all events before load
        Events.Reset();

        Loader.levelToLoad = "NewScene";
        SceneManager.LoadScene("LoadScene");
    }

    /// <summary>
    /// Loads alternative farm state.
    /// </summary>
    /// <param name="player">Player.</param>
    public void LoadOtherFarm(Player player)
    {
        // Save my current state
        serializer.SaveStateSync();

        // Load downloaded data and make readonly
        LoadFarm(GameSerializer.DownloadedSaveData(), player);
    }

    /// <summary>
    /// Loads my state.
    /// </summary>
    public void LoadBackMyFarm()
    {
        LoadFarm(GameSerializer.DefaultSaveData(), playerManager.player);
    }

    /// <summary>
    /// Loads my state with final save.
    /// Used to leave foreign farms with stats saved.
    /// </summary>
    public void LeaveForeignFarm()
    {
        serializer.SaveStateSync();
        LoadBackMyFarm();
    }

    /// <summary>
    /// Load the saved data.
    /// </summary>
    /// <param name="data">Save data.</param>
    void LoadFarm(SaveData data, Player player)
    {
        // The loader is held until the player id is resolved and the state load takes it over.
        CreateLoader(delegate (Loader loader)
        {
            // Hold until done
            loader.Hold();

            // Find requested player properties first
            FetchPlayerId(player, p =>
            {
                if (Utils.IsEmpty(p.id))
                {
                    OnLoadOtherFarmError(player);
                }
                else
                {
                    StartLoading(data, p);
                }
            });
        });
    }

    void CreateLoader(Action<Loader> callback)
    {
        DisposeLoader();

        // The last argument is a condition on whether _loader is null.
        ObjectPool.GetObjectAsync<GameObject>("Prefabs/LoaderCanvas", delegate (GameObject obj)
        {
            obj.SetActive(true);
            _loader = obj.GetComponentInChildren<Loader>();
            callback(_loader);
        }, (obj) => _loader == null);
    }

    /// <summary>
    /// Only an active loader is disposed. An inactive one keeps its reference.
    /// </summary>
    void DisposeLoader()
    {
        if (_loader != null && _loader.gameObject.activeSelf)
        {
            _loader.Dispose();
            _loader = null;
        }
    }

    /// <summary>
    /// Resolves a missing backend id by Facebook id, then by Game Center id. If neither exists, or
    /// the lookup finds nothing, the original player is returned unchanged. LoadFarm then treats
    /// the empty id as a load error.
    /// </summary>
    void FetchPlayerId(Player player, Action<Player> callback)
    {
        if (Utils.IsEmpty(player.id))
        {
            string facebookIdKey;
            string facebookIdValue;

            if (!Utils.IsEmpty(player.facebookId))
            {
                facebookIdKey = "facebookId";
                facebookIdValue = player.facebookId;
            }
            else if (!Utils.IsEmpty(player.gameCenterId))
            {
                facebookIdKey = "gameCenterId";
                facebookIdValue = player.gameCenterId;
            }
            else
            {
                // Request was without id and facebookId
                callback(player);
                return;
            }

            PendingRestRequest request = Backend.instance.FindPlayer(facebookIdKey, facebookIdValue, p =>
            {
                if (p == null)
                {
                    // Return original player if not found
                    callback(player);
                }
                else
                {
                    // Return found instance
                    callback(p);
                }
            });

            request.request.errorHandler = (r) => WebRequestErrorHandler(r, player);
        }
        else
        {
            // If id is known, no request is needed. 
            callback(player);
        }
    }

    /// <summary>
    /// Switches the active player and loads their farm. Exactly one of the own and foreign roadside
    /// shops is active. Fake friends get a bundled map and a locally simulated shop. Real players
    /// have their state read from the backend, with the fake friend overrides cleared.
    /// </summary>
    void StartLoading(SaveData data, Player player)
    {
        playerManager.OnPlayerChanged(player);

        bool isCurrentPlayerMe = playerManager.IsMe(player);

        roadsideShop.gameObject.SetActive(isCurrentPlayerMe);
        foreignRoadsideShop.gameObject.SetActive(!isCurrentPlayerMe);

        var camera = CameraController.instance;

        if (isCurrentPlayerMe)
        {
            BeginStateLoad(_loader, data);

            // Restore camera state
            camera.RestoreDefault();
        }
        else if (playerManager.IsFakeFriend(player))
        {
            ObjectPool.GetObjectAsync<TextAsset>("Data/fakeFriendMap", map => {

                PrepareForFakeFriendLoad(player);

                // Overwrite map
                System.IO.File.WriteAllBytes(GameSerializer.DownloadedSaveData().mapDataPath, map.bytes);

                BeginStateLoad(_loader, data);
            });
        }
        else
        {
            // Save camera state
            camera.SetCurrentAsDefault();

            // Focus return spot
            camera.SetLookAt(farmGate.transform.position);

            var request = Backend.instance.ReadState(player.id, data.mapDataName, delegate
            {
                ResetFakeFriendOverrides();
                BeginStateLoad(_loader, data);
            });

            request.request.errorHandler = (r) => WebRequestErrorHandler(r, player);
        }
    }

    /// <summary>
    /// A fake friend's stall is served locally. It has a fixed size, items come from the cached
    /// generator, purchases always succeed, and backend state is ignored.
    /// </summary>
    void PrepareForFakeFriendLoad(Player player)
    {
        foreignRoadsideShop.OverrideShopInfo(new RoadsideShopInfo
        {
            player = player,
            size = FAKE_FRIEND_SHOP_SIZE
        });

        foreignRoadsideShop.OverrideSalesFetcher(_fakeFriendsShopItems.GetData);
        foreignRoadsideShop.OverridePurchaseMethod(PurchaseFromFakeFriend);
        foreignRoadsideShop.ignoreBackendState = true;
    }

    void ResetFakeFriendOverrides()
    {
        foreignRoadsideShop.OverrideSalesFetcher(null);
        foreignRoadsideShop.OverridePurchaseMethod(null);
        foreignRoadsideShop.ignoreBackendState = false;
    }
    

    /// <summary>
    /// Draws FAKE_FRIEND_SHOP_SIZE boxes by weighted random over storage products at the player's
    /// level. Random.Range(1, 3) yields 1 or 2 units, since the integer upper bound is exclusive.
    /// Price is the unit sell price times the amount; for example 2 units at 15 make a box of 30.
    /// Box ids are 1-based, while boxIndex is 0-based.
    /// </summary>
    void GenerateFakeFriendShopItems(Action<List<ShopBox>> callback)
    {
        List<Product> possibleProducts = Product.GetProductsForLevel<StorageProduct>(farmLevel);

        float weightSum = possibleProducts.Sum(p => p.GetDrawChance());
        List<ShopBox> boxes = new List<ShopBox>();

        for (int i = 0; i < FAKE_FRIEND_SHOP_SIZE; ++i)
        {
            Product product = Utils.RandomWithWeight(possibleProducts, weightSum, p => p.GetDrawChance());
            int amount = UnityEngine.Random.Range(1, 3);
            int sellPrice = product.GetSellPrice() * amount;

            boxes.Add(new ShopBox(new RoadShopItem(new ProductCount(product, amount), sellPrice, true) { id = (i + 1).ToString(), boxIndex = i }));
        }

        callback(boxes);
    }

    /// <summary>
    /// The item is only marked sold and the target storage woken, and success is always reported.
    /// </summary>
    void PurchaseFromFakeFriend(Player player, RoadShopItem item, Action<bool> callback)
    {
        item.isSold = true;
        Storage.ForType(item.GetProductType()).AwakeForceMode();

        callback(true);
    }

    /// <summary>
    /// Reload only farm state.
    /// </summary>
    public void ReloadState()
    {
        // If a product is not confirmed - reset it
        productBank.ResetUnconfirmed();

        // Unconfirmed products are reset, then the shop and the transient state are reset, before
        // the default save is reloaded.
        _roadsideShop.OnReloadState();

        _serializer.InvalidateTransientState();

        if (playerManager.IsCurrentPlayerMe())
        {
            CreateLoader(loader =>
            {
                BeginStateLoad(_loader, GameSerializer.DefaultSaveData());
            });
        }
        else
        {
            LoadBackMyFarm();
        }
    }

    /// <summary>
    /// Each load adds a fresh GameSerializer. Readonly (foreign) loads route init errors to the
    /// go-back dialog rather than the local recovery chain.
    /// </summary>
    private void BeginStateLoad(Loader loader, SaveData data)
    {
        PrepareToLoad(GameEvent.Type.STATE_LOAD);

        _serializer = gameObject.AddComponent<GameSerializer>();

        if (data.isReadonly)
        {
            _serializer.onInitError = (e) =>
            {
                OnLoadOtherFarmError(playerManager.currentPlayer);
            };
        }
        else
        {
            _serializer.onInitError = OnSerializerInitializationError;
        }

        _serializer.onReady += OnSerializerInitialized;

        _serializer.SetSaveData(data);

        loader.BeginWithStateLoadOnly();
        OnGameLoadStarted();
    }

    /// <summary>
    /// Opens the local farm state by the player id.
    /// </summary>
    /// <param name="playerId">Player id.</param>
    public void RecoverFarm(string playerId)
    {
        Player player = new Player();
        player.id = playerId;
        player.localId = playerManager.localId;

        PendingRestRequest request = Backend.instance.StartSession(player, p =>
        {
            RestoreState(p, (req) => WebRequestErrorHandler(req, p));
        });

        request.request.errorHandler = (r) => WebRequestErrorHandler(r, player);
    }

    public void RecoverPlayer(string recoveryCode, Func<UnityWebRequest, bool> onError)
    {
        PendingRestRequest request = Backend.instance.RecoverPlayer(recoveryCode, player =>
        {
            RestoreState(player, onError);
        });

        request.request.errorHandler = onError;
    }

    /// <summary>
    /// After the remote state is read, if the local controller state cannot be read or belongs to
    /// another player, a minimal state is built for this player. It is saved synchronously to the
    /// default save before the game reloads.
    /// </summary>
    void RestoreState(Player player, Func<UnityWebRequest, bool> onError)
    {
        SaveData data = GameSerializer.DefaultSaveData();

        PendingRestRequest request = Backend.instance.ReadState(player.id, data.mapDataName, delegate
        {
            // Cleared so that the SaveData written below does not keep the downloaded map name.
            data.mapDataName = null;

            if (!_serializer.TryReadControllerState() || !playerManager.IsMe(player))
            {
                // State missed, build game state from backend data
                InjectRecoveryState(player);

                // Make the state sync with the new file
                _serializer.SetSaveData(data);
                _serializer.SaveStateSync();
            }

            Panel.DismissCurrent(true);

            // Reload the game
            ReloadGame();
        });

        request.request.errorHandler = onError;
    }

    /// <summary>
    /// Injects the minimal recovery state parameters.
    /// Runs when local state is absent.
    /// </summary>
    void InjectRecoveryState(Player player)
    {
        // Set minimal control values for consistency with levels
        _store.coins = player.level * 2000;
        _store.gems = player.level * 2;
        _farmLevel = player.level;

        // Save id
        PlayerPrefs.SetString("ID", player.id);
        PlayerPrefs.Save();

        // Add basic items
        List<Product> availableProducts = Product.GetProductsForLevel<Product>(player.level);

        foreach (Product product in availableProducts)
        {
            Storage.ForType(product.GetType()).AwakeForceMode();

            if (product is SiloProduct)
                product.Collect(UnityEngine.Random.Range(5, 10));
            else
                product.Collect(UnityEngine.Random.Range(1, 5));
        }

        _quests.quests.Clear();

        Storage.GetProducts<CollectibleProduct>().ForEach(cp => {

            if (cp.GetMinLevel() <= player.level)
            {
                // The amount ranges from 0 to the collectible's target, inclusive.
                int amount = UnityEngine.Random.Range(0, cp.GetTarget() + 1);

                // Guaranteed
                if (cp is BuildingCollectible && cp is CollectibleCommon)
                    amount = 1;

                Storage.Add(cp.GetType(), amount);
            }
        });
    }

    #endregion

    #region Application events

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    void OnApplicationPause(bool pause)
    {
        onApplicationPause(pause);
    }

    #endregion

    #region Debug methods

    public void TestTrainOrders()
    {
        List<Order> sellOrders = OrdersGenerator.GenerateTrainOrders();
        sellOrders.ForEach(o => Debug.Log(o));
    }

    #endregion

    #region Animals & Buildings

    /// <summary>
    /// Gets a number of animals of the specified type.
    /// </summary>
    /// <returns>The animals count for type.</returns>
    /// <param name="animalType">Animal type.</param>
	public int GetAnimalsCountForType(Type animalType)
    {
        // IsAssignableFrom is called on the element's type. An animal counts when animalType is
        // its own type or a subtype, not when the animal is a subtype of animalType.
        return _animals.Count(a => a.GetType().IsAssignableFrom(animalType));
    }

    /// <summary>
    /// Gets the buildings count by given type.
    /// </summary>
    /// <returns>The buildings count for type.</returns>
    /// <param name="buildingType">Building type.</param>
	public int GetBuildingsCountForType(Type buildingType)
    {
        return _buildings.Count(b => b.GetType().IsAssignableFrom(buildingType));
    }

    /// <summary>
    /// Generates the difficulty level for a quest or an event.
    /// Difficulty level is a hidden property that shows how hard it is to complete the quest or event.
    /// It is related to current farm level.
    /// </summary>
    /// <returns>The difficulty level.</returns>
    public static int GenerateDifficultyLevel()
    {
        int currentLevel = farmLevel;

        // Random.Range with ints excludes the upper bound. Level 9 yields 3–8, so Min never
        // changes the result. At levels 0 and 1 the range is empty and Unity returns the lower
        // bound, 0.
        int difficultyLevel = UnityEngine.Random.Range(currentLevel / 3, currentLevel);
        return Mathf.Min(difficultyLevel, currentLevel);
    }

    #endregion

    #region Rating
    /// <summary>
    /// A rating prompt is shown when one love collection crosses a milestone, meaning the total was
    /// below it before this amount and at or above it after. Collecting 50 love from 980 crosses a
    /// milestone of 1000. The 0.05 s delay lets stats.collectedLove include this amount first.
    /// </summary>
    void AskForRating(GameEvent ev)
    {
        if (!playerPreferences.mayAskForRating)
            return;

        if (ev.type == GameEvent.Type.LOVE_COLLECTED)
        {
            int amount = ev.GetObject<int>();

            Invoke(() =>
            {
                long love = stats.collectedLove;

                if (love >= Values.ASK_FOR_RATING_LOVE_AMOUNT &&
                love - amount < Values.ASK_FOR_RATING_LOVE_AMOUNT)
                {
                    Invoke(UIController.instance.ShowRateUsPanel, 2f);
                }

                if (love >= Values.ASK_FOR_RATING_LOVE_AMOUNT_2 &&
                love - amount < Values.ASK_FOR_RATING_LOVE_AMOUNT_2)
                {
                    Invoke(UIController.instance.ShowRateUsPanel, 2f);
                }

                if (love >= Values.ASK_FOR_RATING_LOVE_AMOUNT_3 &&
                love - amount < Values.ASK_FOR_RATING_LOVE_AMOUNT_3)
                {
                    Invoke(UIController.instance.ShowRateUsPanel, 2f);
                }

                if (love >= Values.ASK_FOR_RATING_LOVE_AMOUNT_4 &&
                love - amount < Values.ASK_FOR_RATING_LOVE_AMOUNT_4)
                {
                    Invoke(UIController.instance.ShowRateUsPanel, 2f);
                }

                if (love >= Values.ASK_FOR_RATING_LOVE_AMOUNT_5 &&
                love - amount < Values.ASK_FOR_RATING_LOVE_AMOUNT_5)
                {
                    Invoke(UIController.instance.ShowRateUsPanel, 2f);
                }
            }, 0.05f);
        }

        if (ev.type == GameEvent.Type.QUEST_FINISHED)
        {
            Quest quest = ev.GetObject<Quest>();
            // Also prompts after the prioritized quest that finishes pet play in the PetPatron
            // category, and after the one that repairs the train station in the Farmer category.
            if (quest.isPrioritized && quest.categoryName.Equals("PetPatron") && quest.tasks[0].action == GameEvent.Type.PET_PLAY_FINISHED)
            {
                Invoke(UIController.instance.ShowRateUsPanel, 3f);
            }

            if (quest.isPrioritized && quest.categoryName.Equals("Farmer") && quest.tasks[0].action == GameEvent.Type.REPAIR_BUILDING &&
                quest.tasks[0].type == typeof(TrainStation))
            {
                Invoke(UIController.instance.ShowRateUsPanel, 3f);
            }
        }
    }
    #endregion

    /// <summary>
    /// Sends this player data to server.
    /// </summary>
    public void ReportCurrentPlayer()
    {
        _playerManager.ReportCurrentPlayer();
    }

    /// <summary>
    /// Renames the farm.
    /// </summary>
    /// <param name="text">Farm name.</param>
    public void RenameFarm(string text)
    {
        // The name is trimmed, and it must be non-empty, changed and pass the word filter.
        // FARM_RENAMED fires even when nothing changed, so listeners can refresh.
        if (text != null)
            text = text.Trim();

        if (text != farmName && !Utils.IsEmpty(text))
        {
            if (BadWordFilter.IsBadWordSafe(text))
            {
                farmName = text;

                if (BackendManager.IsBackendAvailable)
                {
                    _playerManager.UpdatePlayer();
                }
            }
            else
            {
                UIController.ShowToastMessage(Utils.GetLocalized("UI.BadWordDetected"));
            }
        }

        Events.Trigger(GameEvent.Type.FARM_RENAMED);
    }

    /// <summary>
    /// Gets the version number.
    /// </summary>
    /// <returns>The version number.</returns>
    public static int GetVersionNumber()
    {
        // Cached after the first success. Every non-digit is stripped, so "1.2.63" becomes 1263.
        // If parsing fails the result stays 0 and parsing is retried on the next call.
        if (_versionNumber == 0)
        {
            string ver = GetVersionString();

            // Replace all non-digits
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^\\d]");
            string numbersOnlyAsString = regex.Replace(ver, string.Empty);

            int.TryParse(numbersOnlyAsString, out _versionNumber);
        }

        return _versionNumber;
    }

    public static string GetVersionString()
    {
        return NPBinding.Utility.GetBundleVersion();
    }

    public static string GetAppName()
    {
        string locale = Utils.GetCurrentLocale();

        if (locale == "en-GB")
        {
            return "Bricky Farm";
        }

        return "Blocky Farm";
    }

    /// <summary>
    /// Checks that parameters version is equal to the App version.
    /// </summary>
    /// <returns><c>true</c>, if game up to date was ised, <c>false</c> otherwise.</returns>
    public static bool IsGameUpToDate()
    {
        // The game counts as up to date only when the remote GAME_VERSION equals the digits-only
        // app version.
        int paramsVersion = Params.GetGeneralGameParam<int>("GAME_VERSION");
        int appVersion = GetVersionNumber();

        return paramsVersion == appVersion;
    }


    /// <summary>
    /// Gets a game object with id field equal to the provided value.
    /// </summary>
    /// <returns>The map object by id.</returns>
    /// <param name="id">Identifier.</param>
    public MapObject FindMapObjectById(long id)
    {
        MapObject foundObject = _buildings.FirstOrDefault(b => b.id == id);

        if (foundObject == null)
        {
            foundObject = _animals.FirstOrDefault(b => b.id == id);
        }

        if (foundObject == null)
        {
            foundObject = _decorations.FirstOrDefault(b => b.id == id);
        }

        return foundObject;
    }

    #region SerializableObject implementation

    /// <summary>
    /// Gets the current level of the farm.
    /// </summary>
    /// <value>The level of the farm.</value>
    public static int farmLevel { get { return instance._farmLevel; } set { instance._farmLevel = value; } }

    public static GameSerializer serializer { get { return instance._serializer; } }

    public Dictionary<string, Person> persons { get { return _persons; } }

    /// <summary>
    /// Writes the controller state positionally. The order must match ReadState field for field.
    /// Persons are written in dictionary order and read back in key order of the same dictionary,
    /// so the set of persons must be the same when saving and loading.
    /// </summary>
    public void WriteState(ES2Writer writer)
    {
        writer.Write(Utils.CurrentTimeUtc().Ticks);
        writer.Write(_farmName);
        writer.Write(_farmLevel);
        writer.Write(_canHideHUD);
        writer.Write(settings.languageCode);

        _farmLevelController.WriteState(writer);
        _farmLoveController.WriteState(writer);

        foreach (var person in _persons.Values)
        {
            person.WriteState(writer);
        }

        _unbiasedTime.WriteState(writer);
        _playerPreferences.WriteState(writer);

        writer.Write(_firstLaunchDate.Ticks);
        writer.Write(_avatarIndex);
        // The expiry is written even when no data was ever fetched. ReadState reads the count and
        // skips boxes when it is zero.
        writer.Write(_fakeFriendsShopItems.validUntil.Ticks);

        List<ShopBox> boxes = _fakeFriendsShopItems.GetRecentData();
        writer.Write(boxes != null ? boxes.Count : 0);

        if (boxes != null)
        {
            boxes.ForEach(b => b.WriteState(writer));
        }
    }


    protected override void OnResetState()
    {
        base.OnResetState();

        if (isStateLoaded)
        {
            Utils.ForEach(obstacles, o => o.Value.Reset());
        }

        TutorialPointer.DismissAll();
    }

    /// <summary>
    /// Field order here must mirror WriteState exactly, since the reader is positional. Fields
    /// gated by CanRead or ReadAfterVersion were appended later, so any new field has to go at the
    /// end behind a new version check, or older saves will misread every field after it.
    /// </summary>
    public void ReadState(StateReader reader)
    {
        _ticksFromLastPlay = reader.Read<long>();
        _farmName = reader.Read<string>();
        _farmLevel = reader.Read<int>();
        _canHideHUD = reader.Read<bool>();

        // The language code is read only to keep the reader aligned with WriteState. Its value is
        // discarded.
        string fblang = reader.Read<string>();

        _farmLevelController.ReadState(reader);
        _farmLoveController.ReadState(reader);

        // Saves older than 1015 hold no PromoGuy entry. Reading one for those saves would consume
        // the next person's bytes and shift everything after it.
        foreach (var personName in _persons.Keys)
        {
            if (personName == "PromoGuy" && !reader.CanRead(1015))
            {
                continue;
            }

            _persons[personName].ReadState(reader);
        }

        _unbiasedTime.ReadState(reader);
        _playerPreferences.ReadState(reader);

        {
            int ver = GetVersionNumber();

            _firstLaunchDate = new DateTime(reader.ReadAfterVersion(1141, Utils.CurrentTimeUtc().Date.Ticks));
            _avatarIndex = reader.ReadAfterVersion(1141, (short)ImageNames.PLAYER_AVATAR_1);

            // The fake friend shop block exists only from 1267 on. It is a timestamp, a box count
            // and then that many boxes. When the count is zero the loader built in Awake is kept,
            // so fresh items are generated on next use.
            if (reader.CanRead(1267))
            {
                DateTime until = new DateTime(reader.Read<long>());
                int boxes = reader.Read<int>();

                if (boxes > 0)
                {
                    List<ShopBox> restored = new List<ShopBox>();

                    for (int i = 0; i < boxes; ++i)
                    {
                        ShopBox box = new ShopBox();
                        box.ReadState(reader);
                        restored.Add(box);
                    }

                    // Mark restored
                    _fakeFriendsShopItems = new AsyncDataLoader<List<ShopBox>>(GenerateFakeFriendShopItems, Utils.DAY, restored, until);
                }
            }

            // Place treasure chest
            if (ver == 1263 && reader.stateVersion < 1263)
            {
                home.SpawnTreasureChest(typeof(ChristmasGiftBox));
            }
        }
    }

    public static DateTime firstLaunchDate { get { return _firstLaunchDate; } }

    /// <summary>
    /// Gets the hours from last play.
    /// </summary>
    /// <value>The hours from last play.</value>
    public static int hoursFromLastPlay
    {
        get
        {
            // Zero means no previous play was recorded, so the absence counts as 0 hours.
            if (_ticksFromLastPlay == 0L)
                return 0;

            TimeSpan span = new TimeSpan(Utils.CurrentTimeUtc().Ticks - _ticksFromLastPlay);
            return Convert.ToInt32(span.TotalHours);
        }
    }

    /// <summary>
    /// Is this a long absence? 
    /// </summary>
    /// <returns><c>true</c>, if long absence, <c>false</c> otherwise.</returns>
    public bool IsLongAbsence()
    {
        // Integer division truncates before the float conversion. 167 hours gives 6, which is not
        // over 6, so the absence becomes long only from 168 hours (7 full days).
        float hours = hoursFromLastPlay / 24;
        return hours > 6;
    }

    public bool canHideHUD
    {
        get { return _canHideHUD; }
        set { _canHideHUD = value; }
    }

    /// <summary>
    /// Gets the player preferences instance.
    /// </summary>
    public static PlayerPreferences playerPreferences { get { return instance._playerPreferences; } }

    #endregion

    #region Fisherman

    /// <summary>
    /// Gets a reference to the fishing boat.
    /// </summary>
    public static Boat boat { get { return instance._boat; } }

    /// <summary>
    /// Gets a reference to the fisherman NPC.
    /// </summary>
    public static Fisherman fisherman { get { return instance._fisherman; } }

    #endregion
}
