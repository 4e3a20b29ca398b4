// Stand-in of the Unity engine: KeyCode, keyboard keys.
namespace UnityEngine {

	public enum KeyCode {
		None = 0,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
