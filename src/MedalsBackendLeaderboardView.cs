/*
 * Medal ranking from the game's backend instead of the native service, using each player's
 * medalScore as the score and one-based list positions as ranks. The medal columns in each row
 * come from the inherited MedalsLeaderboardView.
 */
using System;
using System.Collections.Generic;

public class MedalsBackendLeaderboardView : MedalsLeaderboardView {
	protected override void LoadScores (Action<List<Score>> callback) {
		Backend.instance.GetMedalRanking(players => {
			List<Score> temp = new List<Score>();
			for (int i = 0; i < players.Count; i++) {
				Score score = CreateScore(players[i], i + 1);
				temp.Add(score);
			}
			callback(temp);
		});
	}

	private Score CreateScore(Player player, int rank) {
		return new Score() {
			rank = rank,
			score = player.medalScore,
			player = player
		};
	}

	protected override bool IsMyScore(Score score) {
		return GameController.playerManager.player.id == score.player.id;
	}

	/// <summary>
	/// Replaces the inherited GetRank, so the local row uses the player's backend medalScore with
	/// rank -1 instead of the metrics score.
	/// </summary>
	protected override void GetRank(Action<Score> callback) {
		Player myPlayer = GameController.playerManager.player;
		Score score = CreateScore(myPlayer, -1);
		callback(score);
	}
}
