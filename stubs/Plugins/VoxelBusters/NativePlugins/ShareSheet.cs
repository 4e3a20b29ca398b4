// Stand-in of the VoxelBusters NativePlugins sharing: the system share sheet with a text.
namespace VoxelBusters.NativePlugins
{
	public class ShareSheet : IShareView
	{
		public string Text { get; set; }

		public eShareOptions[] ExcludedShareOptions { get; set; }
	}
}
