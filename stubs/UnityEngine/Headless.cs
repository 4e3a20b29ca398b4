// Stand-in of the Unity engine: Headless, the stand-in's own settings and frame loop, driven by the host and the tests (not part of Unity's API).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	/// <summary>
	/// Settings of the headless player and the frame loop that stands in for Unity's. Time advances by
	/// FrameTime each frame, so runs are deterministic.
	/// </summary>
	public static class Headless {

		/// <summary>The data folder: Application.persistentDataPath; PlayerPrefs are kept there.</summary>
		public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		/// <summary>The folder Resources loads from.</summary>
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The player's bundle version (Application.version).</summary>
		public static string Version { get; set; } = "1.2.67";

		/// <summary>A development build (Debug.isDebugBuild): the game turns its developer console on.</summary>
		public static bool DevelopmentBuild { get; set; }

		public static int ScreenWidth { get; set; } = 1280;

		public static int ScreenHeight { get; set; } = 720;

		/// <summary>Seconds a frame lasts (scaled by Time.timeScale for game time).</summary>
		public static float FrameTime { get; set; } = 1f / 30f;

		/// <summary>Host name to "127.0.0.1:port": where the network layer sends requests for that host.</summary>
		public static Dictionary<string, string> HostMap { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Set when the game called Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Registers a scene: build creates its game objects. SceneManager.LoadScene(name) destroys every object
		/// not kept by DontDestroyOnLoad, runs build, then Awake/OnEnable; Start comes before the next Update.
		/// </summary>
		public static void RegisterScene(string name, Action build) {
			EngineLoop.RegisterScene(name, build);
		}

		public static void RunFrame() {
			EngineLoop.RunFrame();
		}

		public static void RunFrames(int n) {
			for (int i = 0; i < n; i++) {
				EngineLoop.RunFrame();
			}
		}

		/// <summary>Runs frames until done() holds (checked before each frame) or maxFrames ran; returns done().</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames) {
			for (int i = 0; i < maxFrames; i++) {
				if (done()) {
					return true;
				}
				EngineLoop.RunFrame();
			}
			return done();
		}

		private static readonly Dictionary<string, Action<GameObject>> _prefabs = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Registers the least object graph of a prefab the game instantiates by path: build adds the prefab's
		/// components and children to its blank template when Resources first loads it.
		/// </summary>
		public static void RegisterPrefab(string path, Action<GameObject> build) {
			_prefabs[path] = build;
		}

		/// <summary>Adds the part at a "/"-separated path under a prefab's template (a template too) with these components.</summary>
		public static GameObject AddPrefabPart(GameObject prefab, string path, params Type[] components) {
			Transform node = prefab.transform;
			foreach (string name in path.Split('/')) {
				Transform child = node.Find(name);
				if (child == null) {
					child = new GameObject(name, true, node is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]).transform;
					child.SetParent(node, false);
				}
				node = child;
			}
			foreach (Type type in components) {
				if (node.gameObject.GetComponent(type) == null) {
					node.gameObject.AddComponent(type);
				}
			}
			return node.gameObject;
		}

		internal static void BuildPrefab(string path, GameObject template) {
			Action<GameObject> build;
			if (_prefabs.TryGetValue(path, out build)) {
				EngineLoop._buildingPrefab++;
				try {
					build(template);
				} finally {
					EngineLoop._buildingPrefab--;
				}
			}
		}

		/// <summary>A finger touches the screen at a pixel position: Input shows it from the next frame (Began), and the event system sends it on.</summary>
		public static void TouchDown(int fingerId, Vector2 position) {
			Input.TouchDown(fingerId, position);
		}

		/// <summary>The finger moves to a pixel position (Moved in the next frame).</summary>
		public static void TouchMove(int fingerId, Vector2 position) {
			Input.TouchMove(fingerId, position);
		}

		/// <summary>The finger leaves the screen (Ended in the next frame it is seen).</summary>
		public static void TouchUp(int fingerId) {
			Input.TouchUp(fingerId);
		}

		/// <summary>Runs action at the start of the next frame, on the frame loop's thread. Callable from any thread.</summary>
		public static void Post(Action action) {
			EngineLoop.Post(action);
		}

		/// <summary>OnApplicationQuit to the live behaviours (once), then PlayerPrefs are saved.</summary>
		public static void Quit() {
			if (EngineLoop.Quitting) {
				return;
			}
			EngineLoop.Quitting = true;
			EngineLoop.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>The player goes to the background (true) or comes back (false): OnApplicationPause.</summary>
		public static void Pause(bool paused) {
			EngineLoop.SendToAll("OnApplicationPause", paused);
		}

		/// <summary>
		/// Destroys every object and forgets the scenes, timers, queued work, PlayerPrefs read and loaded assets,
		/// so another game can start in the same process. Settings stay.
		/// </summary>
		public static void Reset() {
			EngineLoop.Reset();
			Time.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Screen.Reset();
			Input.Reset();
			Application.Reset();
			QuitRequested = false;
		}
	}
}
