// Stand-in of the VoxelBusters NativePlugins game services: the time span a leaderboard load covers.
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope
	{
		TODAY,
		WEEK,
		ALL_TIME
	}
}
