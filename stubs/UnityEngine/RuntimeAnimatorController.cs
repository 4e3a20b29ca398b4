// Stand-in of the Unity engine: RuntimeAnimatorController, the state machine an Animator runs (no art here).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
