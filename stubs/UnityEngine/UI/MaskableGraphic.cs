// Stand-in of the Unity engine: MaskableGraphic, a Graphic that a Mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] private bool _maskable = true;

		public bool maskable { get { return _maskable; } set { _maskable = value; } }
	}
}
