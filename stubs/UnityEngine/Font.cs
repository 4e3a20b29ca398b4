// Stand-in of the Unity engine: Font, a text font asset (no glyphs here).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { }

		public Font(string name)
		{
			this.name = name;
		}
	}
}
