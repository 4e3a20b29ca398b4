// Stand-in of the Unity engine: YieldInstruction, the base of what a coroutine can yield to wait.
namespace UnityEngine {

	public class YieldInstruction {
	}
}
