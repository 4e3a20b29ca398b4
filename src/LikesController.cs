/*
 * Tracks likes: how many the local player has claimed (_likeCount), how many they have in total
 * (_realLikeCount), and which farms have already been liked from here. The total is seeded from
 * the player once the backend initializes and grows with each PLAYER_LIKED event about the local
 * player. Whenever it exceeds the claimed count, onLikeEvent fires so views can offer a claim, and
 * OnLikesClaimed sets the claimed count equal to the total. Only the claimed count and the
 * liked-farm hashes are saved.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class LikesController : LazyMonoBehaviour, SerializableObject {
    public event Action onLikeEvent = delegate {};

    private long _likeCount;
    private long _realLikeCount;

    /// <summary>
    /// Holds Animator.StringToHash of player ids, not the ids, so two ids with the same hash count
    /// as one farm.
    /// </summary>
    private HashSet<int> _likedFarms = new HashSet<int>();

	protected override void Awake () {
		GameSerializer.RegisterController(this, true);
        base.Awake();
        Events.Register(OnPlayerLiked, new[] { GameEvent.Type.PLAYER_LIKED });
	}

    protected override void OnBackendInitialized() {
        base.OnBackendInitialized();
        var playerManager = GameController.playerManager;
        // The total is only taken from the local player's own record, never from another player
        // being viewed.
        if(playerManager.player != null && playerManager.IsCurrentPlayerMe()) {
            _realLikeCount = playerManager.player.likes;
        }
        if(_realLikeCount > _likeCount) {
            DispatchLikesToClaim();
        }
    }

    protected override void OnDestroy () {
        base.OnDestroy();
        Events.Unregister(OnPlayerLiked, new[] { GameEvent.Type.PLAYER_LIKED });
    }
	
    public int LikeCurrentPlayer() {
        var player = GameController.playerManager.currentPlayer;
        LikePlayer(player);
        return (int)player.likes;
    }

    public void LikePlayer(Player player) {
        if(CanLike(player)) {
            // The backend result is ignored; the like is recorded locally and the count raised
            // right away.
            Backend.instance.LikePlayer(player, result => {});
            _likedFarms.Add(Animator.StringToHash(player.id));
            player.likes++;
        }
    }

    public bool CanLike(Player player) {
        return player != null && 
            !Utils.IsEmpty(player.id) &&
            GameController.playerManager.CanReportScores(player) &&
            !GameController.playerManager.IsMe(player) &&
            !_likedFarms.Contains(Animator.StringToHash(player.id)); 
    }


    public void OnLikesClaimed() {
        _likeCount = _realLikeCount;
    }

    private void OnPlayerLiked(GameEvent ev) {
        var e = ev.GetObject<BackendEvent>();
        if (GameController.playerManager.IsMe(e.player)) {
            _realLikeCount++;
            DispatchLikesToClaim();
        }
    }

    /// <summary>
    /// Clears only the liked farms; both like counts are kept.
    /// </summary>
    public void Reset() {
        _likedFarms.Clear();
    }

    private void DispatchLikesToClaim() {
        onLikeEvent();
    }

	public void ReadState(StateReader reader) {
        _likeCount = reader.Read<long>();
        // The saved layout is the claimed count, then the farm count, then that many int hashes,
        // matching WriteState.
        int likedFarms = reader.Read<int>();
        for(int i = 0; i < likedFarms; i++) {
            _likedFarms.Add(reader.Read<int>());
        }
	}

	public void WriteState(ES2Writer writer) {
        writer.Write(_likeCount);
        writer.Write(_likedFarms.Count);
        _likedFarms.ForEach(hash => {
            writer.Write(hash);
        });
	}

    public long likeCount {
        get {
            return _likeCount;
        }
    }

    public long totalLikeCount {
        get {
            return _realLikeCount;
        }
    }

    /// <summary>
    /// Example: with a total of 12 and 9 claimed, this returns 3; the difference is cast to int.
    /// </summary>
    public int likesToClaim {
        get {
            return (int)(_realLikeCount - _likeCount);
        }
    }

    public bool hasLikesToClaim {
        get {
            return likesToClaim > 0;
        }
    }
}
