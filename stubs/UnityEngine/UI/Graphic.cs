// Stand-in of the Unity engine: Graphic, the base of the drawn UI elements (nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color _color = Color.white;
		[SerializeField] private bool _raycastTarget = true;
		[SerializeField] private Material _material;

		public virtual Color color { get { return _color; } set { _color = value; } }
		public virtual bool raycastTarget { get { return _raycastTarget; } set { _raycastTarget = value; } }
		public virtual Material material { get { return _material; } set { _material = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>The nearest Canvas above this element.</summary>
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }

		/// <summary>No tween runs here: the colour is set at once.</summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			_color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, _color.a);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			_color.a = alpha;
		}
	}
}
