// Stand-in of the Unity engine: RuntimePlatform, the platform the player runs on (Android here).
namespace UnityEngine {

	public enum RuntimePlatform {
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}
}
