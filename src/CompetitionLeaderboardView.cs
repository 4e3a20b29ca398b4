using System;

/// <summary>
/// Leaderboard of the current competition; the object is the event controller. Subclasses say
/// whose scores are loaded.
/// </summary>
public abstract class CompetitionLeaderboardView : LeaderboardView {
	protected Competition competition {
		get { return (_object as GlobalEventController).currentEvent as Competition; }
	}

	protected override bool UpdateSelf() {
		return false;
	}

	protected override void GetRank(Action<Score> callback) {
		ScoreUpdate data = competition.GetScoreData();
		Score myScore = new Score { detailedScore = data.detailedScore, score = data.score, player = GameController.playerManager.player };
		Backend.instance.GetRank(competition.leaderBoard, (int) myScore.score, rank => {
			myScore.rank = rank;
			callback(myScore);
		});
	}

	protected override bool IsMyScore(Score score) {
		return score.player.id == GameController.playerManager.player.id;
	}
}
