// Stand-in of the Unity engine: ToggleGroup, at most one of its toggles is on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool _allowSwitchOff;
		private readonly List<Toggle> _toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return _allowSwitchOff; } set { _allowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

		/// <summary>Turns every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			// Unlike Unity, which throws an ArgumentException when the toggle is not registered in
			// the group, this stub makes no membership check.
			foreach (var other in _toggles.ToArray()) {
				if (other == toggle) continue;
				if (sendCallback) other.isOn = false;
				else other.SetIsOnWithoutNotify(false);
			}
		}

		public bool AnyTogglesOn() { return _toggles.Any(t => t.isOn); }

		public IEnumerable<Toggle> ActiveToggles() { return _toggles.Where(t => t.isOn); }

		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool old = _allowSwitchOff;
			_allowSwitchOff = true;
			foreach (var toggle in _toggles.ToArray()) {
				if (sendCallback) toggle.isOn = false;
				else toggle.SetIsOnWithoutNotify(false);
			}
			_allowSwitchOff = old;
		}
	}
}
