// Stand-in of the VoxelBusters Utility texture download: the completion callback type used by profile pictures.
using UnityEngine;

namespace VoxelBusters.Utility
{
	public class DownloadTexture
	{
		public delegate void Completion(Texture2D texture, string error);
	}
}
