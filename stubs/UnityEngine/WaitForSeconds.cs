// Stand-in of the Unity engine: WaitForSeconds, suspends a coroutine for seconds of scaled time.
namespace UnityEngine {

	public sealed class WaitForSeconds : YieldInstruction {

		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}
}
