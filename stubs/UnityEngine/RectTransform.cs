// Stand-in of the Unity engine: RectTransform, the rectangle layout of a UI element inside its parent's rectangle.
namespace UnityEngine {

	public class RectTransform : Transform {

		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _anchoredPosition;
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);
		private float _z;

		public Vector2 anchorMin {
			get { return _anchorMin; }
			set { _anchorMin = value; }
		}

		public Vector2 anchorMax {
			get { return _anchorMax; }
			set { _anchorMax = value; }
		}

		/// <summary>The pivot's position relative to the anchor reference point.</summary>
		public Vector2 anchoredPosition {
			get { return _anchoredPosition; }
			set { _anchoredPosition = value; }
		}

		/// <summary>The size beyond the distance between the anchors.</summary>
		public Vector2 sizeDelta {
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		public Vector2 pivot {
			get { return _pivot; }
			set { _pivot = value; }
		}

		/// <summary>The lower left corner relative to the lower left anchor.</summary>
		public Vector2 offsetMin {
			get { return new Vector2(_anchoredPosition.x - _sizeDelta.x * _pivot.x, _anchoredPosition.y - _sizeDelta.y * _pivot.y); }
			set {
				Vector2 current = offsetMin;
				float dx = value.x - current.x;
				float dy = value.y - current.y;
				_sizeDelta = new Vector2(_sizeDelta.x - dx, _sizeDelta.y - dy);
				_anchoredPosition = new Vector2(_anchoredPosition.x + dx * (1f - _pivot.x), _anchoredPosition.y + dy * (1f - _pivot.y));
			}
		}

		/// <summary>The upper right corner relative to the upper right anchor.</summary>
		public Vector2 offsetMax {
			get { return new Vector2(_anchoredPosition.x + _sizeDelta.x * (1f - _pivot.x), _anchoredPosition.y + _sizeDelta.y * (1f - _pivot.y)); }
			set {
				Vector2 current = offsetMax;
				float dx = value.x - current.x;
				float dy = value.y - current.y;
				_sizeDelta = new Vector2(_sizeDelta.x + dx, _sizeDelta.y + dy);
				_anchoredPosition = new Vector2(_anchoredPosition.x + dx * _pivot.x, _anchoredPosition.y + dy * _pivot.y);
			}
		}

		/// <summary>
		/// The rectangle in local space, around the pivot. A root rectangle (a screen-space canvas) covers the
		/// screen, in units of its scale.
		/// </summary>
		public Rect rect {
			get {
				float width, height;
				RectTransform parentRect = _parent as RectTransform;
				if (ReferenceEquals(parentRect, null)) {
					Vector3 scale = localScale;
					width = Screen.width / (scale.x == 0f ? 1f : scale.x);
					height = Screen.height / (scale.y == 0f ? 1f : scale.y);
				} else {
					Rect parentArea = parentRect.rect;
					width = parentArea.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
					height = parentArea.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
				}
				return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
			}
		}

		/// <summary>Fills the array with the world corners: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
		}

		/// <summary>The point of the parent's rectangle that anchoredPosition is measured from.</summary>
		private Vector2 AnchorReference() {
			RectTransform parentRect = _parent as RectTransform;
			if (ReferenceEquals(parentRect, null)) {
				return new Vector2(0f, 0f);
			}
			Rect area = parentRect.rect;
			float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
			float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
			return new Vector2(area.x + area.width * ax, area.y + area.height * ay);
		}

		internal override Vector3 GetLocalPosition() {
			if (ReferenceEquals(_parent, null)) {
				// A root overlay canvas is placed by the screen: its lower left corner is screen (0, 0).
				Canvas canvas = GetComponent<Canvas>();
				if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
					return new Vector3(Screen.width * _pivot.x, Screen.height * _pivot.y, _z);
				}
			}
			Vector2 reference = AnchorReference();
			return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, _z);
		}

		internal override void SetLocalPosition(Vector3 value) {
			Vector2 reference = AnchorReference();
			_anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
			_z = value.z;
		}

		internal override void CopyLocal(Transform other) {
			base.CopyLocal(other);
			RectTransform rt = other as RectTransform;
			if (!ReferenceEquals(rt, null)) {
				_anchorMin = rt._anchorMin;
				_anchorMax = rt._anchorMax;
				_anchoredPosition = rt._anchoredPosition;
				_sizeDelta = rt._sizeDelta;
				_pivot = rt._pivot;
				_z = rt._z;
			}
		}
	}
}
