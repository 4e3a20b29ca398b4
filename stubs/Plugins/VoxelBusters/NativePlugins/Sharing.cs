// Stand-in of the VoxelBusters NativePlugins sharing: this device has no share targets, so every share view closes with nothing shared.
namespace VoxelBusters.NativePlugins
{
	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult result);

		/// <summary>
		/// Nothing can be shared here: the view is closed at once and the callback (if any) gets
		/// CLOSED.
		/// </summary>
		public void ShowView(IShareView view, SharingCompletion onCompletion)
		{
			if (onCompletion != null) {
				onCompletion(eShareResult.CLOSED);
			}
		}
	}
}
