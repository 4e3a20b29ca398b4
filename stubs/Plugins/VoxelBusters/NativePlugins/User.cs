// Stand-in of the VoxelBusters NativePlugins game services: a player profile of the platform's game service.
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins
{
	public class User
	{
		public User(string identifier, string alias)
		{
			Identifier = identifier;
			Alias = alias;
		}

		public string Identifier { get; protected set; }

		public string Alias { get; protected set; }

		/// <summary>
		/// The service gives no pictures here: the callback gets no texture and an error.
		/// </summary>
		public void GetImageAsync(DownloadTexture.Completion onCompletion)
		{
			if (onCompletion != null) {
				onCompletion(null, "No image is available for user " + Identifier + ".");
			}
		}
	}
}
