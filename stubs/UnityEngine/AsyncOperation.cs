// Stand-in of the Unity engine: AsyncOperation, an operation finishing over frames that a coroutine can wait for.
namespace UnityEngine {

	public class AsyncOperation : YieldInstruction {

		/// <summary>Set by the engine (scene loads, resource loads, web requests) when the operation ends.</summary>
		public bool isDone { get; internal set; }

		/// <summary>From 0 to 1.</summary>
		public float progress { get; internal set; }
	}
}
