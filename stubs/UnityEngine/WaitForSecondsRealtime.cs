// Stand-in of the Unity engine: WaitForSecondsRealtime, suspends a coroutine for seconds of unscaled time.
namespace UnityEngine {

	public class WaitForSecondsRealtime : CustomYieldInstruction {

		private readonly float _waitTime;
		private float _waitUntil = -1f;

		public WaitForSecondsRealtime(float time) {
			_waitTime = time;
		}

		/// <summary>The wait starts when first polled and restarts after it ends, so one instance can be yielded again.</summary>
		public override bool keepWaiting {
			get {
				if (_waitUntil < 0f) {
					_waitUntil = Time.realtimeSinceStartup + _waitTime;
				}
				bool waiting = Time.realtimeSinceStartup < _waitUntil;
				if (!waiting) {
					_waitUntil = -1f;
				}
				return waiting;
			}
		}

		public override void Reset() {
			_waitUntil = -1f;
		}
	}
}
