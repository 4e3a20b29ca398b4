// Stand-in of the VoxelBusters NativePlugins game services: whose scores a leaderboard load covers.
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardUserScope
	{
		GLOBAL,
		FRIENDS_ONLY
	}
}
