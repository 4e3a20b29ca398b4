// Stand-in of the VoxelBusters NativePlugins sharing: the share targets a share sheet can leave out.
namespace VoxelBusters.NativePlugins
{
	public enum eShareOptions
	{
		MESSAGE,
		MAIL,
		FB,
		TWITTER,
		WHATSAPP
	}
}
