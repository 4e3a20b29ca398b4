// Stand-in of the Unity engine: HorizontalWrapMode of a UI Text.
namespace UnityEngine
{
	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}
}
