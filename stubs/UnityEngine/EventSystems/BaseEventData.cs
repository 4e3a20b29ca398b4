// Stand-in of the Unity engine: BaseEventData, the data of a UI event.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem _eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			_eventSystem = eventSystem;
		}

		public bool used { get; private set; }

		/// <summary>Marks the event as handled.</summary>
		public void Use() { used = true; }

		public void Reset() { used = false; }

		public GameObject selectedObject { get; set; }
	}
}
