// Stand-in of the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine {

	public class Behaviour : Component {

		private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) {
					return;
				}
				_enabled = value;
				OnEnabledChanged();
			}
		}

		public bool isActiveAndEnabled {
			get { return _enabled && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy; }
		}

		/// <summary>Lets MonoBehaviour send OnEnable/OnDisable when the flag changes.</summary>
		internal virtual void OnEnabledChanged() {
		}
	}
}
