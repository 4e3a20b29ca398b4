// Stand-in of the Unity engine: Image, a UI sprite (kept, not drawn).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360
		}

		[SerializeField] private Sprite _sprite;
		[SerializeField] private Type _type = Type.Simple;
		[SerializeField] private FillMethod _fillMethod = FillMethod.Radial360;
		[SerializeField] private float _fillAmount = 1f;
		[SerializeField] private bool _preserveAspect;
		private Sprite _overrideSprite;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : _sprite; } set { _overrideSprite = value; } }
		public Type type { get { return _type; } set { _type = value; } }
		public FillMethod fillMethod { get { return _fillMethod; } set { _fillMethod = value; } }
		/// <summary>Fill in [0, 1].</summary>
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
		public bool preserveAspect { get { return _preserveAspect; } set { _preserveAspect = value; } }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it resizes the RectTransform to the
		/// sprite's native pixel size.
		/// </summary>
		public virtual void SetNativeSize() { }
	}
}
