// Stand-in of the Unity engine: PointerEventData, a touch or mouse event on the UI.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		/// <summary>Touch id, or -1 for the left mouse button.</summary>
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerEnter { get; set; }
		public bool dragging { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }

		public override string ToString()
		{
			return string.Format("<b>Position</b>: {0}\n<b>pointerId</b>: {1}\n<b>button</b>: {2}", position, pointerId, button);
		}
	}
}
