// Stand-in of the Unity engine: FontStyle of a UI Text.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}
}
