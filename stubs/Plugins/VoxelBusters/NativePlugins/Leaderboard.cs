// Stand-in of the VoxelBusters NativePlugins game services: a leaderboard of the platform's game service, which loads no scores without a signed-in user.
namespace VoxelBusters.NativePlugins
{
	public class Leaderboard
	{
		public delegate void LoadScoreCompletion(Score[] scores, Score localUserScore, string error);

		private readonly LocalUser _localUser;

		public Leaderboard(string globalID, LocalUser localUser)
		{
			GlobalIdentifier = globalID;
			_localUser = localUser;
			UserScope = eLeaderboardUserScope.GLOBAL;
			TimeScope = eLeaderboardTimeScope.ALL_TIME;
		}

		public string GlobalIdentifier { get; private set; }

		public eLeaderboardUserScope UserScope { get; set; }

		public eLeaderboardTimeScope TimeScope { get; set; }

		public int MaxResults { get; set; }

		/// <summary>The local user's entry, filled by a load; null until one succeeds.</summary>
		public Score LocalUserScore { get; private set; }

		public void LoadTopScores(LoadScoreCompletion onCompletion)
		{
			Load(onCompletion);
		}

		public void LoadMoreScores(eLeaderboardPageDirection pageDirection, LoadScoreCompletion onCompletion)
		{
			Load(onCompletion);
		}

		/// <summary>
		/// Completes at once with no scores: without a signed-in user there is nothing to load, and
		/// a signed-in user has no service to load from on this device.
		/// </summary>
		private void Load(LoadScoreCompletion onCompletion)
		{
			if (onCompletion != null) {
				onCompletion(new Score[0], LocalUserScore, _localUser.IsAuthenticated ? GameServices.NOT_AVAILABLE : GameServices.NOT_AUTHENTICATED);
			}
		}
	}
}
