// Stand-in of the Unity engine: SystemLanguage, the device's language (English here).
namespace UnityEngine {

	public enum SystemLanguage {
		Chinese = 6,
		English = 10,
		Portuguese = 28
	}
}
