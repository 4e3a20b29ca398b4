// Stand-in of the Unity engine: Application, facts about the running player (an Android build, headless) and quitting.
using System;
using System.IO;

namespace UnityEngine {

	public static class Application {

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every message logged through Debug.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>The writable data folder: Headless.DataPath, created on first use.</summary>
		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(Headless.DataPath);
				return Headless.DataPath;
			}
		}

		/// <summary>The folder the player runs from.</summary>
		public static string dataPath {
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor {
			get { return false; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		/// <summary>The bundle version: Headless.Version.</summary>
		public static string version {
			get { return Headless.Version; }
		}

		/// <summary>No browser here: the address is logged.</summary>
		public static void OpenURL(string url) {
			Debug.Log("OpenURL: " + url);
		}

		public static string identifier {
			get { return "com.example.farm"; }
		}

		/// <summary>The network is there; the host map points the game's servers at local stand-ins.</summary>
		public static NetworkReachability internetReachability {
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static SystemLanguage systemLanguage {
			get { return SystemLanguage.English; }
		}

		/// <summary>Recorded only: the frame loop runs at the pace its driver asks.</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Sends OnApplicationQuit to the live behaviours and marks the player as quitting (Headless.QuitRequested).</summary>
		public static void Quit() {
			Headless.QuitRequested = true;
			Headless.Quit();
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type) {
			LogCallback handler = logMessageReceived;
			if (handler != null) {
				handler(condition, stackTrace, type);
			}
		}

		internal static void Reset() {
			logMessageReceived = null;
			targetFrameRate = -1;
		}
	}
}
