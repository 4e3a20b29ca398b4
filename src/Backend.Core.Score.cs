using System;
using UnityEngine;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class Score : IComparable<Score> {

	public long score;

	public int rank;

	public Player player;

	public int[] detailedScore;

	public int CompareTo(Score other) {
		if (comparableScore > other.comparableScore) {
			return -1;
		} else if (comparableScore < other.comparableScore) {
			return 1;
		} else {
			return 0;
		}
	}

#if BACKEND_CS
	[fsIgnore]
#endif
	long comparableScore { get { return score < 0 ? int.MaxValue + score : score; } }
}

[Serializable]
public class ScoreUpdate {
	public string boardId;
	public string playerId;
	public long score;
	public int[] detailedScore;
}
