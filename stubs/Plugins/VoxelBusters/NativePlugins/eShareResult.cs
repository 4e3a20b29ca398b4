// Stand-in of the VoxelBusters NativePlugins sharing: how a share view ended.
namespace VoxelBusters.NativePlugins
{
	public enum eShareResult
	{
		/// <summary>Closed without sharing.</summary>
		CLOSED,
		/// <summary>Shared.</summary>
		COMPLETED
	}
}
