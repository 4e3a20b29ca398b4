// Stand-in of the VoxelBusters NativePlugins game services (Game Center / Play Games): a local player signs in; no leaderboard service is behind it.
namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// Leaderboards, scores and player profiles of the platform's game service. The local user signs
	/// in, but no service keeps scores or profiles here: the calls complete with an error and no data.
	/// </summary>
	public class GameServices
	{
		public const string NOT_AUTHENTICATED = "The local user is not authenticated.";

		public const string NOT_AVAILABLE = "Game services are not available on this device.";

		public delegate void ReportScoreCompletion(bool success, string error);

		public delegate void LoadUsersCompletion(User[] users, string error);

		private readonly LocalUser _localUser = new LocalUser();

		public LocalUser LocalUser {
			get { return _localUser; }
		}

		public Leaderboard CreateLeaderboardWithGlobalID(string globalID)
		{
			return new Leaderboard(globalID, _localUser);
		}

		public void ReportScoreWithGlobalID(string globalID, long score, ReportScoreCompletion onCompletion)
		{
			// Nothing is reported: there is no service on this device to send the score to.
			if (onCompletion != null) {
				onCompletion(false, _localUser.IsAuthenticated ? NOT_AVAILABLE : NOT_AUTHENTICATED);
			}
		}

		public void LoadUsers(string[] userIDs, LoadUsersCompletion onCompletion)
		{
			if (onCompletion != null) {
				onCompletion(null, _localUser.IsAuthenticated ? NOT_AVAILABLE : NOT_AUTHENTICATED);
			}
		}
	}
}
