// Stand-in of the VoxelBusters NativePlugins binding (NPBinding, in the global namespace like the plugin's): the device's services, answered plainly on this headless device.
using UnityEngine;

/// <summary>
/// Entry point to the native services. Each service is made on first use and kept for the
/// process; the cloud store is a component, so it lives on a GameObject kept across scenes.
/// </summary>
public static class NPBinding
{
	private static GameObject _holder;
	private static VoxelBusters.NativePlugins.CloudServices _cloudServices;
	private static VoxelBusters.NativePlugins.GameServices _gameServices;
	private static VoxelBusters.NativePlugins.NotificationService _notificationService;
	private static VoxelBusters.NativePlugins.Sharing _sharing;
	private static VoxelBusters.NativePlugins.UI _ui;
	private static VoxelBusters.NativePlugins.Utility _utility;

	public static VoxelBusters.NativePlugins.CloudServices CloudServices {
		get {
			// Unity's null rule: a destroyed component (e.g. after a reset) counts as missing.
			if (_cloudServices == null) {
				if (_holder == null) {
					_holder = new GameObject("NPBinding");
					Object.DontDestroyOnLoad(_holder);
				}
				_cloudServices = _holder.AddComponent<VoxelBusters.NativePlugins.CloudServices>();
			}
			return _cloudServices;
		}
	}

	public static VoxelBusters.NativePlugins.GameServices GameServices {
		get { return _gameServices ?? (_gameServices = new VoxelBusters.NativePlugins.GameServices()); }
	}

	public static VoxelBusters.NativePlugins.NotificationService NotificationService {
		get { return _notificationService ?? (_notificationService = new VoxelBusters.NativePlugins.NotificationService()); }
	}

	public static VoxelBusters.NativePlugins.Sharing Sharing {
		get { return _sharing ?? (_sharing = new VoxelBusters.NativePlugins.Sharing()); }
	}

	public static VoxelBusters.NativePlugins.UI UI {
		get { return _ui ?? (_ui = new VoxelBusters.NativePlugins.UI()); }
	}

	public static VoxelBusters.NativePlugins.Utility Utility {
		get { return _utility ?? (_utility = new VoxelBusters.NativePlugins.Utility()); }
	}
}
