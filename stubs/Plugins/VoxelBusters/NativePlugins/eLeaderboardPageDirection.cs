// Stand-in of the VoxelBusters NativePlugins game services: which page LoadMoreScores fetches.
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardPageDirection
	{
		NONE,
		PREVIOUS,
		NEXT
	}
}
