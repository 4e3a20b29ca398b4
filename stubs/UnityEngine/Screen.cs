// Stand-in of the Unity engine: Screen, a fixed-size display (Headless.ScreenWidth x ScreenHeight).
namespace UnityEngine {

	public static class Screen {

		private static int _width = -1;
		private static int _height = -1;

		public static int width {
			get { return _width >= 0 ? _width : Headless.ScreenWidth; }
		}

		public static int height {
			get { return _height >= 0 ? _height : Headless.ScreenHeight; }
		}

		/// <summary>A phone's density.</summary>
		public static float dpi {
			get { return 320f; }
		}

		public static bool fullScreen { get; set; } = true;

		/// <summary>Changes the size the game sees until the next Headless.Reset.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			_width = width;
			_height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() {
			_width = -1;
			_height = -1;
			fullScreen = true;
		}
	}
}
