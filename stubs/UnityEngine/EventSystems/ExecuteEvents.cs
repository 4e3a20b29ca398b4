// Stand-in of the Unity engine: ExecuteEvents, sends a UI event to the handlers on a GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			var result = data as T;
			if (result == null && data != null) {
				throw new System.ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			}
			return result;
		}

		/// <summary>Calls functor on every active and enabled component of target that implements T; true when one did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = GetHandlers<T>(target);
			// A press on a UI object: its pointer is over the UI until its touch ends.
			var pointer = eventData as PointerEventData;
			if (typeof(T) == typeof(IPointerDownHandler) && pointer != null && target != null && target.transform is RectTransform && EventSystem.current != null) {
				EventSystem.current.uiPointers.Add(pointer.pointerId);
			}
			foreach (T handler in handlers) {
				try {
					functor(handler, eventData);
				} catch (System.Exception e) {
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Executes on root or its nearest ancestor that handles T; returns the object that handled it, or null.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent) {
				if (Execute(t.gameObject, eventData, callbackFunction)) {
					return t.gameObject;
				}
			}
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetHandlers<T>(go).Count > 0;
		}

		/// <summary>The nearest object from root upwards that handles T.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent) {
				if (CanHandleEvent<T>(t.gameObject)) {
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var result = new List<T>();
			if (go == null || !go.activeInHierarchy) {
				return result;
			}
			foreach (Component component in go.GetComponents<Component>()) {
				if (!(component is T)) continue;
				var behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
				result.Add((T)(object)component);
			}
			return result;
		}
	}
}
