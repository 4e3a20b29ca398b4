// Stand-in of the VoxelBusters NativePlugins sharing: what Sharing.ShowView accepts (a share sheet or a mail composer).
namespace VoxelBusters.NativePlugins
{
	public interface IShareView
	{
	}
}
