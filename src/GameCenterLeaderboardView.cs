/*
 * Fetches a global, all-time leaderboard from the native game services plugin page by page and
 * turns each entry into the game's own Score and Player objects for the base leaderboard view.
 * LoadScores creates the leaderboard from the subclass's ID and requests pages of LIMIT entries
 * until at least SCORES_COUNT are gathered or a page comes back empty. JoinUsers then converts the
 * entries and filters them. Subclasses decide how a raw score maps to a level. GetRank reads the
 * leaderboard stored by the last LoadScores call, so the local entry is only available after a
 * load.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using System.Linq;

public abstract class GameCenterLeaderboardView : LeaderboardView {
	/// <summary>
	/// This is a lower bound, not a cap: pages of 25 stop after four pages at 100, but a count of
	/// 90 would fetch one more page and end at 115.
	/// </summary>
	private const int SCORES_COUNT = 100;
	private const int LIMIT = 25;
	protected abstract string GetLeaderboardId();
	protected abstract int GetLevelFromScore(long score);
	/// <summary>
	/// Entries whose derived level is above this are dropped in JoinUsers; it stays 100 until
	/// ApplyObject reads the game parameter.
	/// </summary>
	private int _maxLegitLevel = 100;
	private Leaderboard _leaderboard;
	private Leaderboard.LoadScoreCompletion _scoresCallback;

	protected override void ApplyObject (object obj) {
     	base.ApplyObject(obj);
		GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("Panel.Events.GlobalLeaderboard"));      
		_maxLegitLevel = Params.GetGeneralGameParam<int>("MAX_LEGIT_LEVEL");
	}

    protected override void LoadScores(Action<List<Score>> callback) {
		_leaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GetLeaderboardId());
		if(_leaderboard == null) {
			callback(new List<Score>());
			return;
		}
		_leaderboard.UserScope = eLeaderboardUserScope.GLOBAL;
		_leaderboard.MaxResults = LIMIT;
		_leaderboard.TimeScope = eLeaderboardTimeScope.ALL_TIME;
		var loadedScores = new List<VoxelBusters.NativePlugins.Score>();
		// The callback is stored in a field so it can pass itself to LoadMoreScores for each
		// following page, and every page is added to the same loadedScores list.
		_scoresCallback = (VoxelBusters.NativePlugins.Score[] scores, VoxelBusters.NativePlugins.Score myScore, string error) => {
			loadedScores.AddRange(scores);
			if(loadedScores.Count < SCORES_COUNT && scores.Length > 0) {
				_leaderboard.LoadMoreScores(eLeaderboardPageDirection.NEXT, _scoresCallback);
			} else {
				JoinUsers(loadedScores, callback);
			}
		};
		_leaderboard.LoadTopScores(_scoresCallback);
	}

	private void JoinUsers(List<VoxelBusters.NativePlugins.Score> scores, Action<List<Score>> callback) {
		// Levels come from the subclass's GetLevelFromScore, so the filter depends on how that
		// subclass decodes scores; the service's order and ranks are kept.
		var temp = scores.Select(CreateScore).Where(s => s.player.level <= _maxLegitLevel).ToList();
		callback(temp);
	}

	private Score CreateScore(VoxelBusters.NativePlugins.Score score) {
		Score temp = new Score();
		temp.rank = score.Rank;
		temp.score = score.Value;
		temp.player = CreatePlayer(score);
		return temp;
	}

	protected override bool IsMyScore(Score score) {
		return Utils.NullEquals(GameController.playerManager.player.gameCenterId, score.player.gameCenterId);
	}

	private Player CreatePlayer(VoxelBusters.NativePlugins.Score score) {
		Player temp = new Player();
		temp.gameCenterId = score.User.Identifier;
		temp.name = score.User.Alias;
		temp.level = GetLevelFromScore(score.Value);
		temp.avatar = GameController.playerManager.defaultPicture;
		return temp;
	}

	protected override void GetRank(Action<Score> callback) {
		Player myPlayer = GameController.playerManager.player;
		Score score;
		// With no prior load or no local entry, an empty Score is used; either way its player is
		// replaced by the local player object.
		if(_leaderboard == null || _leaderboard.LocalUserScore == null) {
			score = new Score();
		} else {
			score = CreateScore(_leaderboard.LocalUserScore);
		}
		score.player = myPlayer;
		callback(score);
	}
}
