// Stand-in of the Unity engine: ScrollRect, a scrolled view over its content (no layout or inertia runs here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] private RectTransform _content;
		[SerializeField] private RectTransform _viewport;
		[SerializeField] private bool _horizontal = true;
		[SerializeField] private bool _vertical = true;
		[SerializeField] private ScrollRectEvent _onValueChanged = new ScrollRectEvent();
		private Vector2 _normalizedPosition = new Vector2(0f, 1f);
		private Vector2 _velocity;
		private bool _dragging;

		public RectTransform content { get { return _content; } set { _content = value; } }
		public RectTransform viewport { get { return _viewport; } set { _viewport = value; } }
		public bool horizontal { get { return _horizontal; } set { _horizontal = value; } }
		public bool vertical { get { return _vertical; } set { _vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
		public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }

		/// <summary>Scroll position, (0, 0) bottom left to (1, 1) top right.</summary>
		public Vector2 normalizedPosition {
			get { return _normalizedPosition; }
			// Unlike Unity, this stub only stores the value. Unity derives the position from the
			// content and viewport bounds, and setting it moves the content.
			set {
				if (_normalizedPosition == value) return;
				_normalizedPosition = value;
				_onValueChanged.Invoke(_normalizedPosition);
			}
		}
		public float horizontalNormalizedPosition {
			get { return _normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
		}
		public float verticalNormalizedPosition {
			get { return _normalizedPosition.y; }
			set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
		}

		public void StopMovement() { _velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
			_dragging = true;
		}

		/// <summary>Moves the content with the pointer along the enabled axes.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || _content == null) return;
			Vector2 delta = eventData.delta;
			if (!_horizontal) delta.x = 0f;
			if (!_vertical) delta.y = 0f;
			// Adds the raw screen delta and reports the stored position, which does not change.
			// Unity maps the pointer into the viewport's local space, applies elasticity, and
			// recomputes the position from the bounds.
			_content.anchoredPosition += delta;
			_onValueChanged.Invoke(_normalizedPosition);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			_dragging = false;
		}
	}
}
