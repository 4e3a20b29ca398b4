// Stand-in of the Unity engine: Shadow, a UI drop-shadow effect's settings.
namespace UnityEngine.UI
{
	/// <summary>
	/// Adds no shadow to the mesh here, unlike Unity, which copies the vertices offset by
	/// effectDistance.
	/// </summary>
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] private Color _effectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] private Vector2 _effectDistance = new Vector2(1f, -1f);
		[SerializeField] private bool _useGraphicAlpha = true;

		public Color effectColor { get { return _effectColor; } set { _effectColor = value; } }
		public Vector2 effectDistance { get { return _effectDistance; } set { _effectDistance = value; } }
		public bool useGraphicAlpha { get { return _useGraphicAlpha; } set { _useGraphicAlpha = value; } }
	}
}
