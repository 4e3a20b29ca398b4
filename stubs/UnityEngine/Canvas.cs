// Stand-in of the Unity engine: Canvas, the root of a UI (nothing is drawn here; it covers the whole screen).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera { get; set; }
		/// <summary>UI units to pixels; 1 unless a scaler sets it.</summary>
		public float scaleFactor { get; set; } = 1f;
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }

		/// <summary>The screen, in pixels.</summary>
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		public bool isRootCanvas {
			get {
				Transform parent = transform.parent;
				return parent == null || parent.GetComponentInParent<Canvas>() == null;
			}
		}

		public Canvas rootCanvas {
			get {
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent) {
					var canvas = t.GetComponent<Canvas>();
					if (canvas != null) root = canvas;
				}
				return root;
			}
		}
	}
}
