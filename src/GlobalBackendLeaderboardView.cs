/*
 * Fills the global leaderboard from the game's backend instead of the native service, ranks
 * players by their position in the returned list and matches the local player by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GlobalBackendLeaderboardView : GlobalLeaderboardView {
	protected override void LoadScores (Action<List<Score>> callback) {
		Backend.instance.GetGlobalLeaderboard(players => {
			List<Score> temp = new List<Score>();
			for (int i = 0; i < players.Count; i++) {
				// Ranks are one-based list positions, so the backend's order decides each rank.
				Score score = CreateScore(players[i], i + 1);
				temp.Add(score);
			}
			callback(temp);
		});
	}

	private Score CreateScore(Player player, int rank) {
		return new Score() {
			rank = rank,
			score = player.score,
			player = player
		};
	}

	protected override bool IsMyScore(Score score) {
		return GameController.playerManager.player.id == score.player.id;
	}

	protected override void GetRank(Action<Score> callback) {
		Player myPlayer = GameController.playerManager.player;
		// The local player gets rank -1 instead of a list position.
		Score score = CreateScore(myPlayer, -1);
		callback(score);
	}
}
