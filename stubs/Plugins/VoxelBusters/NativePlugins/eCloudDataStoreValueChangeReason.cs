// Stand-in of the VoxelBusters NativePlugins cloud services: why the key-value store changed from outside.
namespace VoxelBusters.NativePlugins
{
	public enum eCloudDataStoreValueChangeReason
	{
		/// <summary>Another device wrote values.</summary>
		External,
		/// <summary>The first download from the cloud after start.</summary>
		InitialSync,
		/// <summary>The store is over its size limit.</summary>
		Quota,
		/// <summary>The signed-in cloud account changed.</summary>
		AccountChange,
		/// <summary>A server-side change (reported by the game's backend store).</summary>
		SERVER_CHANGE
	}
}
