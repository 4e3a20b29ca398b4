// Stand-in of the Unity engine: Time, the frame clock; the frame loop advances it by Headless.FrameTime a frame.
namespace UnityEngine {

	public class Time {

		private static float _timeScale = 1f;

		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time { get; internal set; }

		/// <summary>Scaled seconds the last frame took.</summary>
		public static float deltaTime { get; internal set; }

		/// <summary>Unscaled seconds since the start (deterministic here: frames times the frame step).</summary>
		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }

		/// <summary>FixedUpdate runs once a frame here, so its step is the frame step.</summary>
		public static float fixedDeltaTime {
			get { return Headless.FrameTime; }
		}

		/// <summary>How fast scaled time runs: 0 pauses it (WaitForSeconds, Invoke, FixedUpdate).</summary>
		public static float timeScale {
			get { return _timeScale; }
			set { _timeScale = value; }
		}

		internal static void Advance(float step) {
			frameCount++;
			deltaTime = step * _timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}

		internal static void Reset() {
			time = 0f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}
}
