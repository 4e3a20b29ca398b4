// Stand-in of the VoxelBusters NativePlugins game services: one leaderboard entry.
namespace VoxelBusters.NativePlugins
{
	public class Score
	{
		public Score(User user, long value, int rank)
		{
			User = user;
			Value = value;
			Rank = rank;
		}

		public User User { get; private set; }

		public long Value { get; private set; }

		public int Rank { get; private set; }
	}
}
