// Stand-in of the Unity engine: EventSystem, the scene's UI event hub (the host sends clicks through ExecuteEvents).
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

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		/// <summary>No pointer is ever over the UI here: Input reports no touches.</summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }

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
