// Stand-in of the Unity engine: VerticalWrapMode of a UI Text.
namespace UnityEngine
{
	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}
}
