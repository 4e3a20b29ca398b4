// Stand-in of the Unity engine: EventSystem, the scene's event hub: each frame the touches go, as pointer events, to the object the main camera's ray hits first (as a PhysicsRaycaster's); UI is not hit (the host sends UI clicks through ExecuteEvents; a pointer so pressed on a UI object is over the UI until its touch ends).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> _systems = new List<EventSystem>();

		/// <summary>The first enabled event system.</summary>
		public static EventSystem current {
			get { return _systems.Count > 0 ? _systems[0] : null; }
			set {
				int index = _systems.IndexOf(value);
				if (index > 0) {
					_systems.RemoveAt(index);
					_systems.Insert(0, value);
				}
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }

		/// <summary>Pixels a pointer moves before a drag begins.</summary>
		public int pixelDragThreshold { get; set; } = 10;

		private readonly Dictionary<int, PointerEventData> _pointers = new Dictionary<int, PointerEventData>();

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		/// <summary>Pointers pressed on the UI (UI presses come through ExecuteEvents here), until their touch ends.</summary>
		internal readonly HashSet<int> uiPointers = new HashSet<int>();

		/// <summary>The mouse (pointer -1) or the pointer is over a UI object it pressed.</summary>
		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
		public bool IsPointerOverGameObject(int pointerId) { return uiPointers.Contains(pointerId); }

		/// <summary>The frame's touches as pointer down, drag and up/click events, from the current event system (called by the frame loop before Update).</summary>
		internal static void ProcessTouches()
		{
			EventSystem system = current;
			if (system == null || !system.isActiveAndEnabled) return;
			foreach (Touch touch in Input.touches) {
				system.ProcessTouch(touch);
			}
		}

		private void ProcessTouch(Touch touch)
		{
			PointerEventData data;
			if (touch.phase == TouchPhase.Began || !_pointers.TryGetValue(touch.fingerId, out data)) {
				data = new PointerEventData(this) { pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position, button = PointerEventData.InputButton.Left, clickCount = 1, eligibleForClick = true };
				_pointers[touch.fingerId] = data;
				GameObject hit = RaycastPointer(touch.position);
				data.pointerEnter = hit;
				GameObject press = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler);
				data.pointerPress = press != null ? press : ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
				data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
			}
			data.delta = touch.deltaPosition;
			data.position = touch.position;
			if (touch.phase == TouchPhase.Moved && data.pointerDrag != null) {
				if (!data.dragging && (data.position - data.pressPosition).magnitude >= pixelDragThreshold) {
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
					data.dragging = true;
				}
				if (data.dragging) {
					if (data.pointerPress != data.pointerDrag) {
						ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
						data.eligibleForClick = false;
						data.pointerPress = null;
					}
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
				}
			}
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				_pointers.Remove(touch.fingerId);
				uiPointers.Remove(touch.fingerId);
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
				GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(RaycastPointer(touch.position));
				if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == clickHandler && touch.phase == TouchPhase.Ended) {
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
				}
				if (data.dragging) {
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
				}
			}
		}

		/// <summary>The object whose collider the main camera's ray through the point hits first.</summary>
		private static GameObject RaycastPointer(Vector2 position)
		{
			Camera camera = Camera.main;
			RaycastHit hit;
			if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(position), out hit, camera.farClipPlane, camera.cullingMask & Physics.DefaultRaycastLayers)) {
				return null;
			}
			return hit.collider.gameObject;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			_systems.Add(this);
		}

		protected override void OnDisable()
		{
			_systems.Remove(this);
			base.OnDisable();
		}
	}
}
