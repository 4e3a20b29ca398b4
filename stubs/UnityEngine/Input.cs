// Stand-in of the Unity engine: Input, touches, mouse and keys; headless, nobody touches the screen.
using System;

namespace UnityEngine {

	public static class Input {

		/// <summary>The device lies in landscape, as the game is played.</summary>
		public static DeviceOrientation deviceOrientation {
			get { return DeviceOrientation.LandscapeLeft; }
		}

		public static int touchCount {
			get { return 0; }
		}

		public static Touch[] touches {
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index) {
			throw new ArgumentException("Index out of bounds.");
		}

		public static Vector3 mousePosition {
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static bool GetMouseButton(int button) {
			return false;
		}

		public static bool GetMouseButtonDown(int button) {
			return false;
		}

		public static bool GetMouseButtonUp(int button) {
			return false;
		}

		public static bool GetKey(KeyCode key) {
			return false;
		}

		public static bool GetKeyDown(KeyCode key) {
			return false;
		}

		public static bool GetKeyUp(KeyCode key) {
			return false;
		}
	}
}
