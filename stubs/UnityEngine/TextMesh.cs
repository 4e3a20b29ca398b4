// Stand-in of the Unity engine: TextMesh, 3D text (kept, not drawn).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public Font font { get; set; }
	}
}
