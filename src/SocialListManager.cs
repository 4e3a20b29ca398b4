/*
 * Caches the local player's relationships through an AsyncDataLoader that refreshes hourly.
 * LoadRelationships fetches all backend relationships and, when the player is logged into
 * Facebook, appends playing Facebook friends. OnRelationshipsLoaded then adds a bot friend, builds
 * the per-type container and records friend entries newer than _lastDiffTime as "recent". The list
 * getters run asynchronously through the loader. The yes/no checks and counters read only the
 * cached container and report false, 0 or null when it is absent. Changes from backend replies and
 * RELATIONSHIP_CHANGED events all go through OnRelationshipChanged(changed, removed), which
 * patches the cache, updates the recent set, clears pending operations and raises
 * onRelationshipChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps track of social relationships.
///
/// Contains sets for following, friends, Facebook friends and bots.
/// </summary>
public class SocialListManager : LazyMonoBehaviour, SerializableObject, BackendObserver
{
    /// <summary>
    /// Container for all relationships.
    /// </summary>
    private class RelationshipsContainer
    {
        /// <summary>
        /// Holds one dictionary per relationship type, indexed by the TYPE_ constants and keyed by
        /// related player id. The four constants serve as array indices, so each must lie in 0..3.
        /// </summary>
        private Dictionary<string, PlayerRelationship>[] _data = new Dictionary<string, PlayerRelationship>[4];

        public RelationshipsContainer(List<PlayerRelationship> data)
        {
            _data[PlayerRelationship.TYPE_FOLLOWER] = new Dictionary<string, PlayerRelationship>();
            _data[PlayerRelationship.TYPE_FRIEND] = new Dictionary<string, PlayerRelationship>();
            _data[PlayerRelationship.TYPE_FACEBOOK_FRIEND] = new Dictionary<string, PlayerRelationship>();
            _data[PlayerRelationship.TYPE_FAKE_FRIEND] = new Dictionary<string, PlayerRelationship>();

            data.ForEach(pr =>
            {
                // Out-of-range types are silently dropped. A second entry of the same type for the
                // same player makes Dictionary.Add throw.
                if (pr.type >= 0 && pr.type < _data.Length)
                    _data[pr.type].Add(pr.relatedPlayer.id, pr);
            });
        }

        public Dictionary<string, PlayerRelationship> following
        {
            get { return _data[PlayerRelationship.TYPE_FOLLOWER]; }
        }

        public Dictionary<string, PlayerRelationship> friends
        {
            get { return _data[PlayerRelationship.TYPE_FRIEND]; }
        }

        public IEnumerable<PlayerRelationship> friendsCombined
        {
            // A player present in several sets appears once per set, which is why callers apply
            // DistinctBy.
            get { return friendsAndFacebook.Concat(_data[PlayerRelationship.TYPE_FAKE_FRIEND].Values); }
        }

        public IEnumerable<PlayerRelationship> friendsAndFacebook
        {
            get { return friends.Values.Concat(_data[PlayerRelationship.TYPE_FACEBOOK_FRIEND].Values); }
        }

        /// <summary>
        /// Updates an existing relationship, or inserts a new one if not present.
        ///
        /// The type of the relationship cannot be changed through this method.
        /// </summary>
        public void UpdateOrAppend(PlayerRelationship relationship)
        {
            var key = relationship.relatedPlayer.id;
            // There is no range check, so a type outside 0..3 throws. If a relationship's type
            // changes, its old entry stays under the old type.
            var container = _data[relationship.type];
            container[key] = relationship;
        }

        /// <summary>
        /// Removes a relationship entry.
        /// </summary>
        public void Remove(PlayerRelationship relationship)
        {
            var key = relationship.relatedPlayer.id;
            var container = _data[relationship.type];
            if (container.ContainsKey(key))
                container.Remove(key);
        }

        public bool ContainsKey(string key, int type)
        {
            // An out-of-range type yields false instead of throwing.
            return type >= 0 && type < _data.Length && _data[type].ContainsKey(key);
        }

        public PlayerRelationship Get(string key, int type)
        {
            if (type >= 0 && type < _data.Length && _data[type].ContainsKey(key))
                return _data[type][key];
            return null;
        }
    }

    private AsyncDataLoader<RelationshipsContainer> _dataLoader;

    private int _maxFollowing;
    private int _maxFriends;

    /// <summary>
    /// Friend entries whose time is later than this cutoff count as recent. The value is saved and
    /// restored through WriteState and ReadState.
    /// </summary>
    private DateTime _lastDiffTime;

    /// <summary>
    /// Contains relationship updates for entries present in backend at the time of _lastDiffTime
    /// </summary>
    private Dictionary<string, PlayerRelationship> _lastDiff = new Dictionary<string, PlayerRelationship>();

    /// <summary>
    /// Dictionary of relationship updates that are currently waiting for the backend response.
    ///
    /// Used to avoid performing multiple updates to the same resource.
    /// </summary>
    Dictionary<long, PlayerRelationship> _pendingOperations = new Dictionary<long, PlayerRelationship>();

    /// <summary>
    /// Starting with an empty handler means the event can be invoked without a null check even when
    /// nothing subscribes.
    /// </summary>
    public event Action<PlayerRelationship> onRelationshipChanged = (PlayerRelationship a) => { };

    protected override void InitRemoteProperties()
    {
        base.InitRemoteProperties();

        _maxFollowing = Params.GetGeneralGameParam<int>("FOLLOWERS_MAX_LIST_SIZE");
        _maxFriends = Params.GetGeneralGameParam<int>("FRIENDS_MAX_LIST_SIZE");
    }

    protected override void Awake()
    {
        GameSerializer.RegisterController(this, true);

        base.Awake();

        // Each load runs LoadRelationships, and the result stays valid for Utils.HOUR before a
        // reload is needed.
        _dataLoader = new AsyncDataLoader<RelationshipsContainer>(LoadRelationships, Utils.HOUR);
    }

    protected override void OnGameInitialized(){
        base.OnGameInitialized();

        // The recent-entry cutoff starts at the current UTC time on game start.
        _lastDiffTime = Utils.CurrentTimeUtc();

        Events.Register(OnRelationshipChanged, GameEvent.Type.RELATIONSHIP_CHANGED);
        // A Facebook state change invalidates the cache, so the next GetData reloads with or
        // without Facebook friends.
        Events.Register(OnFriendListInvalidatedEvent, GameEvent.Type.FACEBOOK_STATE_CHANGED);
    }

    protected override void OnBackendInitialized()
    {
        base.OnBackendInitialized();
        BackendManager.instance.RegisterCallbacks(this, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Events.Unregister(OnRelationshipChanged, GameEvent.Type.RELATIONSHIP_CHANGED);
        Events.Unregister(OnFriendListInvalidatedEvent, GameEvent.Type.FACEBOOK_STATE_CHANGED);

        // Both Unity null checks guard the teardown case where the backend manager is destroyed
        // first.
        if (BackendManager.instance)
            BackendManager.instance.UnregisterCallbacks(this);
    }

    public void OnBackendAvailable()
    {
        // A load starts only when the cache is invalid, and its callback just logs.
        if (!_dataLoader.IsDataValid())
        {
            // Update relationships if we're not already doing so
            _dataLoader.GetData(c => { Debug.Log("Friends loaded"); });
        }
    }

    public void OnBackendUnreachable()
    {

    }

    private void OnFriendListInvalidatedEvent(GameEvent ev)
    {
        _dataLoader.Invalidate();
    }

    private void LoadRelationships(Action<RelationshipsContainer> callback)
    {
        Backend.instance.GetAllRelationships((List<PlayerRelationship> result) =>
        {
            // Load facebook friends and add missing ones
            FacebookClient fb = GameController.playerManager.facebook;
            // Every branch ends in exactly one OnRelationshipsLoaded call, so the loader's
            // callback fires once per load.
            if (fb.isLoggedIn)
            {
                GameController.playerManager.facebook.GetPlayingFriends((List<FacebookUser> facebookFriends) =>
                {
                    if (facebookFriends.Count > 0)
                    {
                        string[] ids = facebookFriends.Select(user => user.id).ToArray();
                        Backend.instance.GetFacebookFriends(ids, (Player[] players) =>
                        {
                            // Facebook friends are added as separate entries. A player who is both
                            // an in-game friend and a Facebook friend lands in two type
                            // dictionaries.
                            result.AddRange(players.Select(FromFacebookFriend));

                            OnRelationshipsLoaded(callback, result);
                        });
                    }
                    else
                    {
                        OnRelationshipsLoaded(callback, result);
                    }
                });
            }
            else
            {
                OnRelationshipsLoaded(callback, result);
            }
        });
    }

    private PlayerRelationship FromFacebookFriend(Player friend)
    {
        // The id and time fields keep their defaults; only the player and type are set.
        PlayerRelationship rel = new PlayerRelationship();
        rel.relatedPlayer = friend;
        rel.type = PlayerRelationship.TYPE_FACEBOOK_FRIEND;
        return rel;
    }

    private void OnRelationshipsLoaded(Action<RelationshipsContainer> callback, List<PlayerRelationship> relationships)
    {
        // Add fake bot
        relationships.Add(new PlayerRelationship()
        {
            relatedPlayer = PlayerManager.fakeFriend,
            id = 0,
            type = PlayerRelationship.TYPE_FAKE_FRIEND,
        });

        // The recent set is rebuilt on every load from in-game friend entries only. Following,
        // Facebook and bot entries are never marked recent here.
        _lastDiff.Clear();

        var rc = new RelationshipsContainer(relationships);
        rc.friends.Values.ForEach(pr =>
        {
            // For example, with a cutoff of 10:00, a friend stamped 10:05 becomes recent and one
            // stamped 09:55 does not.
            if (pr.time > _lastDiffTime)
            {
                _lastDiff[pr.relatedPlayer.id] = pr;
            }
        });

        // Listeners of RELATIONSHIPS_LOADED are notified before the loader's callback receives the
        // new container.
        Events.Trigger(GameEvent.Type.RELATIONSHIPS_LOADED, this);
        callback(rc);
    }

    /// <summary>
    /// Returns true if there is a pending rel. status change (accepted, new score available)
    /// </summary>
    public bool IsRecent(PlayerRelationship pr)
    {
        // The recent set is keyed by related player id, not relationship id, so any relationship
        // with that player matches.
        return _lastDiff.ContainsKey(pr.relatedPlayer.id);
    }

    /// <summary>
    /// Marks the relationship as not new anymore.
    /// </summary>
    public bool MarkNotRecent(PlayerRelationship pr)
    {
        if (_lastDiff.ContainsKey(pr.relatedPlayer.id))
        {
            _lastDiff.Remove(pr.relatedPlayer.id);
            
            // Once every recent entry has been seen, the cutoff moves to now so the next load
            // doesn't re-mark them. While some remain unseen, the cutoff stays so they survive a
            // reload.
            if(_lastDiff.Count == 0)
            {
                _lastDiffTime = Utils.CurrentTimeUtc();
            }
            
            return true;
        }
        return false;
    }

    public void GetInGameFriends(Action<List<PlayerRelationship>> callback, bool includePending = false)
    {
        _dataLoader.GetData((RelationshipsContainer result) =>
        {
            // Without includePending, only accepted entries pass the filter.
            List<PlayerRelationship> list = result.friends.Values.Where(pr => includePending || pr.IsAccepted()).ToList();
            
            if (includePending) {
                // Comparing r to l sorts by status in descending order.
                list.Sort((PlayerRelationship l, PlayerRelationship r) => r.status.CompareTo(l.status));
            }

            callback(list);
        });
    }

    public void GetLeaderboardFriends(Action<List<PlayerRelationship>> callback)
    {
        _dataLoader.GetData((RelationshipsContainer result) =>
                            {
            // Concat puts in-game friends before Facebook friends, so DistinctBy keeps the in-game
            // entry when a player is in both.
            var friends = result.friendsAndFacebook.Where(pr => pr.IsAccepted()).DistinctBy(pr => pr.relatedPlayer.id);

            callback(friends.ToList());
        });
    }

    public void GetCombinedFriends(Action<List<PlayerRelationship>> callback)
    {
        _dataLoader.GetData((RelationshipsContainer result) =>
                            {
            var friends = result.friendsCombined.Where(pr => pr.IsAccepted()).DistinctBy(pr => pr.relatedPlayer.id);

            List<PlayerRelationship> list = friends.ToList();
            // The parameters are swapped to sort by level, highest first. A level 12 friend comes
            // before a level 7.
            list.Sort((PlayerRelationship r, PlayerRelationship l) => l.relatedPlayer.level.CompareTo(r.relatedPlayer.level));

            callback(list);
        });
    }

    public void GetFollowing(Action<List<PlayerRelationship>> callback)
    {
        _dataLoader.GetData((RelationshipsContainer result) =>
        {
            List<PlayerRelationship> list = result.following.Values.ToList();
            list.Sort((PlayerRelationship r, PlayerRelationship l) => l.relatedPlayer.level.CompareTo(r.relatedPlayer.level));
            
            callback(list);
        });
    }

    /// <summary>
    /// Gets relationship info for a player by type
    ///
    /// Synchronous method which returns cached info
    /// </summary>
    public PlayerRelationship GetRelationship(Player player, int type)
    {
        // Returns null both when nothing is cached yet and when no relationship of that type
        // exists.
        RelationshipsContainer data = _dataLoader.GetRecentData();
        return data != null ? data.Get(player.id, type) : null;
    }

    /// <summary>
    /// Starts following specified player
    /// </summary>
    public void Follow(Player player)
    {
        // The reply goes through OnRelationshipChanged, which ignores a null relationship.
        Backend.instance.Follow(player.id, OnRelationshipChanged);
    }

    /// <summary>
    /// Checks if this player is already being followed
    /// </summary>
    public bool IsFollowing(Player player)
    {
        RelationshipsContainer data = _dataLoader.GetRecentData();
        return data != null && data.ContainsKey(player.id, PlayerRelationship.TYPE_FOLLOWER);
    }

    /// <summary>
    /// Checks if we can follow a new player
    /// </summary>
    public bool CanFollow(Player player)
    {
        RelationshipsContainer data = _dataLoader.GetRecentData();
        // For example, with a limit of 50 and 50 players already followed, this returns false.
        return(data != null && data.following.Count < _maxFollowing && !data.ContainsKey(player.id, PlayerRelationship.TYPE_FOLLOWER));
    }

    public void SendFriendRequest(Player player, Action<bool> successCallback)
    {
        PendingRestRequest request = Backend.instance.SendFriendRequest(player.id, (PlayerRelationship relationship) =>
                                                                        {
            if (relationship != null)
            {
                OnRelationshipChanged(relationship);
            }
            successCallback(relationship != null);
        });
        
        request.request.IgnoreResponseCodes(new int[] { 403 });
    }

    public bool IsFriend(Player player)
    {
        RelationshipsContainer data = _dataLoader.GetRecentData();
        return (data != null && data.ContainsKey(player.id, PlayerRelationship.TYPE_FRIEND));
    }

    public bool CanSendFriendRequest(Player player)
    {
        RelationshipsContainer data = _dataLoader.GetRecentData();
        // The limit counts every friend entry, pending ones included (friendsCount rather than
        // friendsAcceptedCount).
        return(data != null && friendsCount < _maxFriends && !data.ContainsKey(player.id, PlayerRelationship.TYPE_FRIEND));
    }

    public void AcceptFriendRequest(PlayerRelationship request)
    {
        // The request is recorded before the call so IsOperationPending reports true until
        // OnRelationshipChanged removes it by id.
        _pendingOperations[request.id] = request;
        MarkNotRecent(request);

        Backend.instance.AcceptFriendRequest(request.id, (PlayerRelationship changed) =>
        {
            if (changed != null)
            {
                OnRelationshipChanged(changed);
            }
            else
            {
                // A null reply is treated as removal of the original request from the cache.
                OnRelationshipChanged(request, true);
            }
        });
    }

    public void RemoveRelationship(PlayerRelationship relationship)
    {
        _pendingOperations[relationship.id] = relationship;
        MarkNotRecent(relationship);

        Backend.instance.RemoveRelationship(relationship.id, (bool success) =>
        {
            // The success flag is ignored. The entry is dropped from the cache and the pending set
            // either way.
            OnRelationshipChanged(relationship, true);
        });
    }

    public bool IsOperationPending(PlayerRelationship relationship)
    {
        return _pendingOperations.ContainsKey(relationship.id);
    }

    private void OnRelationshipChanged(GameEvent ev)
    {
        PlayerRelationship r = ev.GetObject<BackendEvent>().relationship;

        Debug.LogFormat("Received relationship event with id {0} for player {1}", r.id, r.relatedPlayer.id);

        OnRelationshipChanged(r);
    }

    private void OnRelationshipChanged(PlayerRelationship changed)
    {
        OnRelationshipChanged(changed, false);
    }

    private void OnRelationshipChanged(PlayerRelationship changed, bool removed)
    {
        if (changed != null)
        {
            // The cache is patched only while valid. An invalid cache is refetched whole on the
            // next GetData, so the change is picked up then.
            if (_dataLoader.IsDataValid())
            {
                if (removed)
                {
                    _dataLoader.GetRecentData().Remove(changed);
                }
                else
                {
                    _dataLoader.GetRecentData().UpdateOrAppend(changed);
                }
            }
            
            // Mutual changes newer than the cutoff become recent and feed the badge counters
            // below.
            if(changed.IsMutual() && changed.time > _lastDiffTime)
            {
                _lastDiff[changed.relatedPlayer.id] = changed;
            }
            
            // Pending entries are keyed by relationship id, so a reply carrying a different id
            // leaves the original marked pending.
            _pendingOperations.Remove(changed.id);
            onRelationshipChanged(changed);
        }
    }

    public void FindPlayerByTag(string tag, Action<Player> callback)
    {
        Backend.instance.FindPlayerByTag(tag, callback);
    }

    protected override void OnResetState()
    {
        base.OnResetState();
        _pendingOperations.Clear();
    }

    public void WriteState(ES2Writer writer)
    {
        writer.Write(_lastDiffTime.Ticks);
    }

    public void ReadState(StateReader reader)
    {
        _lastDiffTime = new DateTime(reader.ReadAfterVersion(1267, _lastDiffTime.Ticks));
    }

    public int friendsLimit {
        get { return _maxFriends; }
    }

    public int followingLimit {
        get { return _maxFollowing; }
    }

    public int followingCount {
        get {
            RelationshipsContainer data = _dataLoader.GetRecentData();
            return data != null ? data.following.Count : 0;
        }
    }

    public int friendsAcceptedCount
    {
        get
        {
            RelationshipsContainer data = _dataLoader.GetRecentData();
            return data != null ? data.friends.Values.Count(pr => pr.IsAccepted()) : 0;
        }
    }

    public int friendsCount
    {
        get
        {
            RelationshipsContainer data = _dataLoader.GetRecentData();
            return data != null ? data.friends.Count : 0;
        }
    }

    public int newIncomingFriendRequestCount
    {
        get {
            // Counts come from the recent set, so they cover only entries newer than the cutoff
            // that haven't been marked seen.
            return _lastDiff.Values.Count(pr => pr.IsReceived());
        }
    }
    
    public int newAcceptedFriendRequestsCount
    {
        get {
            return _lastDiff.Values.Count(pr => pr.IsAccepted());
        }
    }
}
