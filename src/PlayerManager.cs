/*
 * Keeps the local player's profile and the player currently being viewed, and syncs both with the
 * backend. Initialize starts Facebook when available, opens a backend session under a GUID stored
 * in PlayerPrefs, and subscribes to the viewed player. Every backend reply goes through
 * OnPlayerRegistered, which replaces _player and fires onPlayerUpdated. Logins to the gaming
 * platform, Facebook and the web-play client write their ids into _player and call
 * UpdatePlayerLazy, which merges changes into one delayed upload built from live game state.
 * Avatars are resolved by index, and a per-Image map drops late results from superseded picture
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using Firebase.Messaging;

public class PlayerManager : Handler, BackendObserver {
    private const int SCORE_UPDATE_DELAY = 30;
    private const int PLAYER_LAZY_UPDATE_DELAY = 10;

    public const string FAKE_PLAYER_ID = "fakeFriend";
    private const string FAKE_PLAYER_NAME = "Beacon Hills";

    /// <summary>
    /// Shared by all instances. Initialize overwrites its name with localized text on every call,
    /// so the name set here shows only before the first Initialize.
    /// </summary>
    public static readonly Player fakeFriend = new Player {
        id = FAKE_PLAYER_ID, name = FAKE_PLAYER_NAME, level = 40, avatarIndex = -10
    };
    /// <summary>
    /// Global scores pack total experience times this size plus the farm level into one number.
    /// </summary>
    public const long SCORE_SEGMENT_SIZE = 1000;
    /// <summary>
    /// While this is false, CanUseGameCenterAvatar returns false, so index-0 avatars fall through
    /// to Facebook or the default sprite.
    /// </summary>
    private const bool USE_GAMECENTER_PICS = false;

    public static event Action onCreated = delegate {  };
    public static event Action<Player> onPlayerUpdated = delegate {  };
    public static event Action<bool> onGamingPlatformLogin = delegate { };
    public static event Action<bool> onSyranorLogin = delegate { };

    /// <summary>
    /// _player is the local player and _currentPlayer is the one being viewed; they are the same
    /// object until OnPlayerChanged picks another player.
    /// </summary>
    private Player _player;
    private Player _currentPlayer;
    private bool _initialized;
    /// <summary>
    /// Held until OnInitializationComplete runs it once and clears it; a second Initialize before
    /// that point replaces it.
    /// </summary>
    private Action _initializerCallback;
    private FacebookClient _facebookClient = new FacebookClient();
    private SyranorClient _syranorClient;
    /// <summary>
    /// Maps each Image to the id whose picture is loading into it, so a late result for an older id
    /// can be recognised and dropped.
    /// </summary>
    private Dictionary<Image, string> _pendingPictureLoads = new Dictionary<Image, string>();
    /// <summary>
    /// Static, and true at start so the first login attempt goes ahead; after a failure,
    /// GamingPlatformLogin skips authentication until forceRetry is passed.
    /// </summary>
    private static bool _gameCenterLastAuthSucceeded = true;

    /// <summary>
    /// The result of its Touch decides whether UpdatePlayer sends gameplay stats along with the
    /// profile.
    /// </summary>
    private SimpleDelay _updateDelay = new SimpleDelay(120f);

    public static string GetGlobalLeaderboard() {
        return Params.GetGeneralGameParam<string>("LEADERBOARD_GLOBAL");
    }

    /// <summary>
    /// Strips the hyphens from a GUID-style id, parses the 32 hex digits into 16 bytes and encodes
    /// them as base64url, which gives a shorter tag.
    /// </summary>
    public static string PlayerIdToTag(string playerId) {
        string id = playerId.Replace("-", string.Empty);
        byte[] bytes = Utils.HexStringToBytes(id);
        return Utils.ToBase64UrlString(bytes);
    }

    /// <summary>
    /// Reverses PlayerIdToTag and puts the hyphens back in an 8-4-4-4-rest layout; a tag that
    /// decodes to fewer than 10 bytes makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public static string TagToPlayerId(string tag) {
        byte[] bytes = Utils.Base64UrlToBytes(tag);
        string hex = Utils.ToHexString(bytes);
        return string.Format("{0}-{1}-{2}-{3}-{4}", hex.Substring(0, 8), hex.Substring(8, 4), hex.Substring(12, 4), hex.Substring(16, 4), hex.Substring(20));
    }

    /// <summary>
    /// Starts with an offline player built from PlayerPrefs, so player and currentPlayer are set
    /// before the backend answers.
    /// </summary>
    protected virtual void Awake() {
        _player = CreateOfflinePlayer();
        _currentPlayer = _player;
        _syranorClient = new SyranorClient();
        _syranorClient.loginCallback += OnSyranorLogin;
    }

    void Start() {
        onCreated();
    }

    /// <summary>
    /// The banned and modified values come from flags that OnPlayerRegistered saved after the last
    /// backend reply, so they carry over to offline launches.
    /// </summary>
    Player CreateOfflinePlayer() {
        Player p = new Player();
        p.id = playerId;
        p.localId = localId;
        p.name = GameController.farmName;
        p.banned = PlayerPrefs.GetInt("flag1") > 0;
        p.modified = PlayerPrefs.GetInt("flag2") > 0;
        p.version = Utils.GetCurrentStateVersion();
        return p;
    }

    /// <summary>
    /// The score is derived from the level: a level of 10 gives 32000.
    /// </summary>
    public Player CreateRandomPlayer(){
        string[] names = {"Adam", "July", "Andrew", "Mary", "John", "Jake", "Blake", "Dick Dickenson", "Sylvana"};
        System.Random r = new System.Random();
        Player p = new Player();
        p.avatarIndex = (short)r.Next(0, 17);
        p.level  = r.Next(5, 50);
        p.likes  = r.Next(0, 100);
        p.name   = names[r.Next(0, names.Length - 1)];
        p.score  = p.level * 3200;
        return p;
    }

    /// <summary>
    /// The first call, or any call after OnBackendUnreachable, runs the full Facebook and session
    /// start; later calls only resubscribe, and that path ends in OnInitializationComplete.
    /// </summary>
    public void Initialize(Action callback) {
        _initializerCallback = callback;
        if (!_initialized) {
            InitOnlinePlayer();
        } else {
            SubscribeToBackend();
        }
        fakeFriend.name = Utils.GetLocalized ("Panel.Social.FakeFriend.Name");
    }

    /// <summary>
    /// Drops the backend subscription of the previously viewed player unless it was the local
    /// player, so the local player's subscription survives switches.
    /// </summary>
    public void OnPlayerChanged(Player other) {
        // If we no longer observe ourselves, or other player
        if (!IsMe(_currentPlayer)) {
            Unlink(_currentPlayer);
        }
        _currentPlayer = other;
    }

    /// <summary>
    /// Subscribes to the viewed player's updates; when a subscription already exists, the
    /// completion runs at once.
    /// </summary>
    void SubscribeToBackend() {
        if (!Backend.instance.IsSubscribedTo(currentPlayer.id)) {
            Backend.instance.Subscribe(currentPlayer.id, OnInitializationComplete);
        } else {
            OnInitializationComplete();
        }
    }

    void Unlink(Player player) {
        Backend.instance.Unsubscribe(player.id);
    }

    void OnInitializationComplete() {
        _initialized = true;
        if (_initializerCallback != null) {
            _initializerCallback();
            _initializerCallback = null;
        }
    }

    /// <summary>
    /// Until the backend has answered, replaces the offline player with a snapshot of the loaded
    /// game state that has empty social ids.
    /// </summary>
    public void OnGameReadyToPlay() {
        if (_initialized) return;
        _player = BuildPlayer(playerId, string.Empty, string.Empty, string.Empty);
        // If hasn't yet chosen other player, switch to him (these are different objects)
        if (IsMe(_currentPlayer)) {
            _currentPlayer = _player;
        }
    }

    public bool IsMe(Player player) {
        return player.Equals(_player);
    }

    public bool IsCurrentPlayer(Player player) {
        return player.Equals(_currentPlayer);
    }

    public bool IsFakeFriend(Player player) {
        return player != null && player.id == FAKE_PLAYER_ID;
    }

    /// <summary>
    /// Also returns true while _player is null.
    /// </summary>
    public bool IsCurrentPlayerMe() {
        return _player == null || IsMe(_currentPlayer);
    }
    
    public void OnBackendAvailable() {
    }
    
    /// <summary>
    /// Clearing _initialized makes the next Initialize run the full session start again, and it
    /// blocks UpdatePlayer until then.
    /// </summary>
    public void OnBackendUnreachable() {
        _initialized = false;
        CancelInvoke(UpdatePlayer);
    }

    /// <summary>
    /// When the game resumes with a live session and the local view open, the session restarts to
    /// refresh time offsets. Pausing while someone else is viewed drops that subscription, and
    /// resuming restores it.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (!paused && BackendManager.IsBackendAvailable && _initialized && IsMe(_currentPlayer)) {
            RestoreSession();
        }
        if (Backend.instance) {
            if (paused && !IsMe(_currentPlayer)) {
                Unlink(_currentPlayer);
            } else if (!paused && !Backend.instance.IsSubscribedTo(_currentPlayer.id)) {
                Backend.instance.Subscribe(currentPlayer.id, () => { });
            }
        }
    }

    /// <summary>
    /// With Facebook, the session starts only after Facebook has initialized and tried to restore
    /// its login; the restored user is ignored, and the id comes from PlayerPrefs on both paths.
    /// </summary>
    void InitOnlinePlayer() {
        // Facebook initialization first
        if (Utils.FACEBOOK_AVAILABLE) {
            _facebookClient.Initialize(() => _facebookClient.RestoreSession (player => StartSession(GetUniqueID())));
        } else {
            StartSession (GetUniqueID());
        }
    }

    /// <summary>
    /// Checks run in this order: platform disabled in settings, already authenticated, last attempt
    /// failed; each of these calls back at once, and forceRetry bypasses the first and third.
    /// Otherwise it authenticates, stores a changed platform id with a lazy update, and saves the
    /// outcome as the enabled setting.
    /// </summary>
    public void GamingPlatformLogin(Action<LocalUser> callback, bool forceRetry = false) {
        
        var user = NPBinding.GameServices.LocalUser;
        
        if (!GameController.settings.gamingPlatformEnabled && !forceRetry) {
            callback(user);
            return;
        }
        
        if (Utils.BACKEND_LOGS) Debug.Log("Logging into GameCenter");
        
        if (user.IsAuthenticated && user.Identifier != null) {
            _player.gameCenterId = user.Identifier;
            callback(user);
            onGamingPlatformLogin(forceRetry);
            return;
        }
        if (!_gameCenterLastAuthSucceeded && !forceRetry) {
            callback(user);
            return;
        }

        user.Authenticate((success, error) => {
            if (Utils.BACKEND_LOGS) Debug.LogFormat("Gamecenter authenticated: {0}, error: {1}", success, error);
            _gameCenterLastAuthSucceeded = success;
            if (success) {
                if (_player != null && !user.Identifier.Equals(_player.gameCenterId)) {
                    _player.gameCenterId = user.Identifier;
                    UpdatePlayerLazy();
                }
                onGamingPlatformLogin(forceRetry);
            }
            GameController.settings.gamingPlatformEnabled = success;
            callback(user);
        });
    }

    /// <summary>
    /// Clears the stored platform id and queues an update only when signed in, but always turns the
    /// setting off, so later logins skip unless forceRetry is passed.
    /// </summary>
    public void GamingPlatformLogout() {
        if (IsLoggedToGamingPlatform()) {
            NPBinding.GameServices.LocalUser.SignOut(null);
            _player.gameCenterId = string.Empty;
            UpdatePlayerLazy();
        }
        GameController.settings.gamingPlatformEnabled = false;
    }

    public bool IsLoggedToGamingPlatform() {
        return player != null && !Utils.IsEmpty ( player.gameCenterId ) && 
            NPBinding.GameServices.LocalUser != null &&
            NPBinding.GameServices.LocalUser.IsAuthenticated;
    }
    
    /// <summary>
    /// Returns without calling back when Facebook is unavailable or not initialized. When the login
    /// returns an id, it stores the id, queues a lazy update and broadcasts the new state; the
    /// callback then gets whatever the client returned.
    /// </summary>
    public void FacebookLogin(Action<FacebookUser> callback) {
        if (!Utils.FACEBOOK_AVAILABLE || !_facebookClient.isInitialized) {
            return;
        }
        if (Utils.BACKEND_LOGS) Debug.Log("Logging into Facebook");

        _facebookClient.LogIn (user => {
            if (user != null && user.id != null) {
                _player.facebookId = user.id;
                UpdatePlayerLazy();
                Events.Trigger (GameEvent.Type.FACEBOOK_STATE_CHANGED, user);
            }
            callback (user);
        });
    }

    public bool IsLoggedToFacebook() {
        return Utils.FACEBOOK_AVAILABLE && player != null && !Utils.IsEmpty ( player.facebookId ) 
            && _facebookClient.isLoggedIn;
    }

    public void FacebookLogout() {
        if (!_facebookClient.isLoggedIn) return;
        
        _facebookClient.Logout();
        if (_player != null) {
            _player.facebookId = string.Empty;
            UpdatePlayerLazy();
        }
        
        // Broadcasting with null lets listeners treat the change as a logout.
        Events.Trigger (GameEvent.Type.FACEBOOK_STATE_CHANGED, null);
    }
    
    public void WebPlayLogin() {
        UIController.instance.ShowSyranorLoginPanel(Panel.current);
    }

    /// <summary>
    /// Raised by the web-play client. Listeners hear about every login attempt, but the id is
    /// stored only when the client reports a logged-in user.
    /// </summary>
    void OnSyranorLogin(bool explicitLogin) {
        onSyranorLogin(explicitLogin);
        if (_syranorClient.isLoggedIn) {
            _player.webPlayId = _syranorClient.userId;
            UpdatePlayerLazy();
        }
    }

    public bool IsLoggedInToWebPlay() {
        return _syranorClient.isLoggedIn;
    }

    public void WebPlayLogout() {
        if (!_syranorClient.isLoggedIn) return;
        _syranorClient.Logout();
        _player.webPlayId = string.Empty;
        UpdatePlayerLazy();
    }

    /// <summary>
    /// Cycles the index through 0 to 17: from 17 it steps to 18 and wraps to 0. Index 0 means a
    /// platform picture or the default picture.
    /// </summary>
    public void ChangeAvatar() {
        player.avatarIndex++;
        player.avatar = null; // To bypass avatar caching
        if (player.avatarIndex > 17) {
            player.avatarIndex = 0;
        }
        // Copied into game state because BuildPlayer reads the index from there and not from
        // _player.
        GameController.avatarIndex = player.avatarIndex;
        UpdatePlayerLazy();
    }
    
    public void DisplayPicture(Image image) {
        DisplayPicture(player, image);
    }

    /// <summary>
    /// Resolution order is the cached sprite first. For index 0 it tries Game Center, then
    /// Facebook, then the default sprite; indices 1 to 17 load and cache a bundled sprite. Negative
    /// or larger indices leave the image unchanged.
    /// </summary>
    public void DisplayPicture(Player player, Image image) {
        // Try to reuse cached avatar
        if (player.avatar == null) {
            // Try custom avatars
            if (player.avatarIndex == 0) {
                if (CanUseGameCenterAvatar(player)) {
                    DisplayGameCenterAvatar(player, image);
                } else if (CanUseFacebookAvatar(player)) {
                    DisplayFacebookAvatar(player, image);
                } else {
                    // The default sprite is not cached, so the next call checks the platforms
                    // again.
                    image.sprite = defaultPicture;
                }
            } else if (player.avatarIndex <= 17) {
                player.avatar = UIController.GetSprite(string.Format("Sprites/Avatars/Avatar{0}", player.avatarIndex));
                image.sprite = player.avatar;
            }
        } else {
            image.sprite = player.avatar;
        }
    }
    
    /// <summary>
    /// The load is asynchronous, and the image keeps its current sprite until DisplaySprite
    /// receives the result.
    /// </summary>
    public void DisplayFacebookAvatar(Player player, Image image) {
        if (CanUseFacebookAvatar(player)) {
            string id = player.facebookId;
            if (CanLoad(id, image)) {
                _pendingPictureLoads[image] = id;
                _facebookClient.LoadProfilePicture(id, sprite => {
                    DisplaySprite(player, id, image, sprite);
                });
            }
        }
    }

    public void DisplayGameCenterAvatar(Player player, Image image) {
        if (CanUseGameCenterAvatar(player)) {
            string id = player.gameCenterId;
            if (CanLoad(id, image)) {
                _pendingPictureLoads[image] = id;
                // A missing profile or an empty texture falls back to the default picture, so the
                // pending entry is still cleared.
                NPBinding.GameServices.LoadUsers(new[] {id}, (profiles, error) => {
                    if (profiles != null && profiles.Length > 0) {
                        var user = profiles[0];
                        user.GetImageAsync(
                            (texture, imageError) => {
                                var sprite = defaultPicture;
                                if (texture != null && texture.width > 0) {
                                    sprite = texture.AsSprite();
                                }
                                DisplaySprite(player, id, image, sprite);
                            }
                        );
                    } else {
                        DisplaySprite(player, id, image, defaultPicture);
                    }
                });
            }
        }
    }

    bool CanUseFacebookAvatar(Player player) { 
        return !Utils.IsEmpty(player.facebookId) && IsLoggedToFacebook();
    }
    bool CanUseGameCenterAvatar(Player player) {

        return USE_GAMECENTER_PICS &&
            !Utils.IsEmpty ( player.gameCenterId ) && 
            NPBinding.GameServices.LocalUser != null &&
            NPBinding.GameServices.LocalUser.IsAuthenticated;
    }
    
    /// <summary>
    /// Blocks only a repeat of the same id for the same image; a different id is allowed and takes
    /// over the pending entry, which makes the older result stale.
    /// </summary>
    bool CanLoad(string id, Image image) {
        string loadingId = null;
        var canLoad = true;
        if (_pendingPictureLoads.TryGetValue(image, out loadingId)) {
            canLoad = id != loadingId;
        }
        return canLoad;
    }

    /// <summary>
    /// The sprite is cached on the player even when the result is stale. It reaches the image only
    /// if no load is pending for that image or the pending id matches, and only while the image is
    /// enabled and its object is active.
    /// </summary>
    void DisplaySprite(Player player, string id, Image image, Sprite sprite) {
        player.avatar = sprite;
        string loadingId = null;
        _pendingPictureLoads.TryGetValue(image, out loadingId);
        if (loadingId == null || id.Equals(loadingId)) {
             if (image.enabled && image.gameObject.activeSelf) {
                image.sprite = sprite;
            }
            _pendingPictureLoads.Remove(image);
        }
    }

    public void UpdateGlobalScore(int totalExperience) {
        UpdatePlayerScore(GetGlobalLeaderboard(), totalExperience);
    }

    /// <summary>
    /// Banned or missing players report nothing. With the server up, the score goes to the
    /// leaderboard at once and the backend profile is refreshed after a 30-second delay.
    /// </summary>
    public void UpdatePlayerScore(string leaderboard, long score) {
        if (!CanReportScores()) {
            if (Utils.BACKEND_LOGS) Debug.Log ("Banned player can't submit scores");
            return;
        }
        if (BackendManager.instance.IsServerAvailable()) {
            UpdateBackendScore();
            UpdateLeaderboard(leaderboard, score);
        }
    }

    /// <summary>
    /// Example: experience 345 at level 12 gives 345012; GetLevelFromGlobalScore returns 12 and
    /// GetTotalExperienceFromGlobalScore returns 345, which holds while the level stays below 1000.
    /// </summary>
    long ConvertExperienceToGlobalScore (int totalExperiece)
    {
        return GameController.farmLevel + totalExperiece * SCORE_SEGMENT_SIZE;
    }

    public long GetLevelFromGlobalScore(long score) {
        return score % SCORE_SEGMENT_SIZE;
    }
    
    public long GetTotalExperienceFromGlobalScore (long score)
    {
        return score / SCORE_SEGMENT_SIZE;
    }

    public void UpdateLeaderboard (string leaderboard, long score)
    {
        // Skipped unless the user is signed in to the platform; a failed report is only logged.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated) {
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboard, score, (result, error) => {
                if (!result) {
                    Debug.LogWarningFormat("Unable to update game center leaderboard with id {0}", leaderboard);
                }
            });
        }
    }

    public bool CanReportScores() {
        return CanReportScores(player);
    }

    public bool CanReportScores(Player player)
    {
        return player != null && !player.banned;
    }

    void UpdateBackendScore() {
        Invoke (UpdatePlayer, SCORE_UPDATE_DELAY);
    }
    
    /// <summary>
    /// Cancels any scheduled call first, so a direct call replaces a pending delayed one. It
    /// uploads only after initialization and only while the local player is being viewed.
    /// </summary>
    public void UpdatePlayer() {
        CancelInvoke (UpdatePlayer);
        if (_initialized) {
            if (IsCurrentPlayerMe()) {
                UpdatePlayer(playerId, _player.facebookId, _player.gameCenterId, _player.webPlayId);
            }
        }
    }
    
    /// <summary>
    /// Each call restarts the 10-second timer, so a burst of changes leads to one upload 10 seconds
    /// after the last change.
    /// </summary>
    public void UpdatePlayerLazy() {
        CancelInvoke (UpdatePlayer);
        Invoke(UpdatePlayer, PLAYER_LAZY_UPDATE_DELAY);
    }

    /// <summary>
    /// The session request waits for the hack-app check, and any hash that check yields is appended
    /// to the signature list first. The log line below can run before the request is sent.
    /// </summary>
    void StartSession (string id) {
        var player = new Player();
        player.id = id;
        player.localId = localId;
        player.localTimeOffset = GameController.unbiasedTime.cumulatedLocalTime;
        player.networkTimeOffset = GameController.unbiasedTime.cumulatedNetworkTime;
        player.version = Utils.GetCurrentStateVersion();
        player.signatures = AntiHackHelper.GetAndroidSignatures();
        AntiHackHelper.CheckHackAppPresence((hash) => {
            if (hash != null) {
                Array.Resize(ref player.signatures, player.signatures.Length + 1);
                player.signatures[player.signatures.Length - 1] = hash;
            }
            
            Backend.instance.StartSession(player, OnSessionStarted);
        });
        if (Utils.BACKEND_LOGS)	Debug.LogFormat("Starting session for player id: {0}, localId: {1}", id, player.localId);
    }

    /// <summary>
    /// Reuses _player with fresh time offsets. The reply goes straight to OnPlayerRegistered, which
    /// skips the platform login and leaderboard reports done in OnSessionStarted.
    /// </summary>
    void RestoreSession() {
        CancelInvoke(UpdatePlayer);
        player.localTimeOffset = GameController.unbiasedTime.cumulatedLocalTime;
        player.networkTimeOffset = GameController.unbiasedTime.cumulatedNetworkTime;
        if (Utils.BACKEND_LOGS)	Debug.LogFormat("Restoring session for player {0}", player.id);
        Backend.instance.StartSession (player, OnPlayerRegistered);
    }

    /// <summary>
    /// Sends the snapshot with stats when the delay's Touch returns true and sends the profile
    /// alone otherwise; both replies go to OnPlayerRegistered.
    /// </summary>
    void UpdatePlayer(string id, string facebookId, string gamecenterId, string webPlayId) {
        Player p = BuildPlayer(id, facebookId, gamecenterId, webPlayId);
        bool withStats = _updateDelay.Touch();
       
        if (withStats) {
            Backend.instance.UpdatePlayerWithStats(p, GameController.stats.playerStats, OnPlayerRegistered);
        } else {
            Backend.instance.UpdatePlayer(p, OnPlayerRegistered);
        }
    }

    /// <summary>
    /// Everything except the ids comes from live game state, so an upload reflects progress at send
    /// time and not at scheduling time.
    /// </summary>
    Player BuildPlayer (string id, string facebookId, string gamecenterId, string webPlayId)
    {
        Player p = new Player ();
        p.id = id;
        p.localId = localId;
        p.facebookId = facebookId;
        p.gameCenterId = gamecenterId;
        p.webPlayId = webPlayId;
        p.name = GameController.farmName;
        p.level = GameController.farmLevel;
        p.localTimeOffset = GameController.unbiasedTime.cumulatedLocalTime;
        p.networkTimeOffset = GameController.unbiasedTime.cumulatedNetworkTime;
        p.score = GameController.farmLevelController.totalExperience;
        p.likes = GameController.likesController.totalLikeCount;
        p.medalScore = GlobalEventMetrics.instance.GetEncodedMedalsScore (p.level);
        p.avatarIndex = GameController.avatarIndex;
        p.version = Utils.GetCurrentStateVersion();
        return p;
    }
    
    /// <summary>
    /// After registering, it tries a silent platform login, schedules a near-immediate upload when
    /// the backend level lags behind, and reports positive scores for players who aren't banned.
    /// </summary>
    void OnSessionStarted (Player player)
    {
        OnPlayerRegistered(player);
        GamingPlatformLogin((user) => {});
        if (NeedsUpdate(player)) {
            Invoke(UpdatePlayer, 0.05f);
        }
        if (CanReportScores()) {
            if (player.score > 0) {
                UpdateLeaderboard (GetGlobalLeaderboard (), player.score);
            }
            if (player.medalScore > 0) {
                UpdateLeaderboard (GlobalEventMetrics.GetMedalLeaderboard(), player.medalScore);
            }
        }
    }

    /// <summary>
    /// Compared only once the game has loaded; a backend level of 8 with a local level of 10
    /// triggers an upload.
    /// </summary>
    bool NeedsUpdate(Player player) {
        return LazyMonoBehaviour.isGameLoaded && player.level < GameController.farmLevel;
    }

    /// <summary>
    /// Rejects replies for another id and invalid replies, keeping the old player. On success it
    /// keeps the cached avatar sprite so pictures are not reloaded, follows the new object if the
    /// local player is being viewed, and saves banned, modified and level for offline launches.
    /// </summary>
    void OnPlayerRegistered (Player p)
    {
        if (p.id != playerId) {
            Debug.LogErrorFormat("[Player] Backend returned different player object! Is valid: {0}", p.IsValid());
            return;
        }
        if (!p.IsValid()) {
            Debug.LogErrorFormat("[Player] Backend returned invalid player object! {0}", p);
            return;
        }
        var avatar = _player.avatar;
        _player = p;
        _player.avatar = avatar;
        if (_currentPlayer == null || IsMe(_currentPlayer)) {
            _currentPlayer = p;
        }

        PlayerPrefs.SetInt("flag1", p.banned ? 1 : 0);
        PlayerPrefs.SetInt("flag2", p.modified ? 1 : 0);
        PlayerPrefs.SetInt ("level", p.level);
        PlayerPrefs.Save ();
        SubscribeToBackend();
        
        if (Utils.BACKEND_LOGS) Debug.LogFormat("Successfully registered {0}", p);
        onPlayerUpdated(p);
    }

    /// <summary>
    /// Does nothing while the local player is being viewed; when offline, it shows an alert instead
    /// of the report dialog.
    /// </summary>
    public void ReportCurrentPlayer() {
        if (IsCurrentPlayerMe()) return;
        
        if (BackendManager.IsBackendAvailable) {
            UIController.instance.ShowReportDialog(reasonIndex => {
                Backend.instance.ReportPlayer(currentPlayer, reasonIndex, result => {
                    if (Utils.BACKEND_LOGS) Debug.LogFormat("Report player: {0}, reason: {1}, result: {2}", currentPlayer, reasonIndex, result);
                });
            });
        } else {
            UIController.instance.ShowOfflineAlert();
        }
    }

    public Player player {
        get { return _player; }
    }

    public Player currentPlayer {
        get { return _currentPlayer; }
    }

    public FacebookClient facebook {
        get { return _facebookClient; }
    }

    public SyranorClient syranor {
        get { return _syranorClient; }
    }

    /// <summary>
    /// Looked up on every access and not stored.
    /// </summary>
    public Sprite defaultPicture {
        get { return UIController.GetSprite ("player_dummy"); }
    }

    public string localId {
        get { return GetLocalID(); }
    }
    
    /// <summary>
    /// Each read goes through PlayerPrefs by way of GetUniqueID.
    /// </summary>
    public string playerId {
        get { return GetUniqueID(); }
    }

    public string playerTag {
        get {
            return PlayerIdToTag(playerId);
        }
    }

    public string webPlayId {
        get { return _syranorClient.userId; }
    }

    public bool isInitialized {
        get {
            return _initialized;
        }
    }

    static string GetUniqueID() {
        return GetUniqueID ("ID");
    }

    static string GetLocalID() {
        return GetUniqueID ("localID");
    }

    /// <summary>
    /// Demo mode returns one fixed id for every key. Otherwise a missing or empty value is replaced
    /// by a new GUID that is saved at once, so ID and localID are separate values that persist
    /// across launches.
    /// </summary>
    static string GetUniqueID(string key) {
        if (GameController.demoMode) {
            return "demo-1";
        }
        string guid = null;
        if (PlayerPrefs.HasKey(key)) {
            guid = PlayerPrefs.GetString(key);
        }
        if (Utils.IsEmpty(guid)) {
            guid = System.Guid.NewGuid().ToString();
            if (Utils.BACKEND_LOGS) Debug.Log("Generated Unique ID: " + guid);
            PlayerPrefs.SetString(key, guid);
            PlayerPrefs.Save();
        }
        return guid;
    }
}
