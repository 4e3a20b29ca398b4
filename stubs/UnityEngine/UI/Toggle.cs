// Stand-in of the Unity engine: Toggle, an on/off control; a change of isOn fires onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] private bool _isOn;
		[SerializeField] private ToggleGroup _group;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn {
			get { return _isOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		public ToggleGroup group {
			get { return _group; }
			set {
				if (_group != null) _group.UnregisterToggle(this);
				_group = value;
				if (_group != null && IsActive()) {
					_group.RegisterToggle(this);
					if (_isOn) _group.NotifyToggleOn(this);
				}
			}
		}

		private void Set(bool value, bool sendCallback)
		{
			if (_isOn == value) return;
			_isOn = value;
			// Unity also requires the group itself to be active and enabled here; this stub checks
			// only this toggle.
			if (_group != null && IsActive()) {
				// The last one on in a group that may not be all off stays on.
				if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)) {
					_isOn = true;
					_group.NotifyToggleOn(this, sendCallback);
				}
			}
			// Always instant here; Unity fades the graphic over a short time when the toggle
			// transition is Fade.
			if (graphic != null) graphic.CrossFadeAlpha(_isOn ? 1f : 0f, 0f, true);
			if (sendCallback) onValueChanged.Invoke(_isOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (_group != null) {
				_group.RegisterToggle(this);
				if (_isOn) _group.NotifyToggleOn(this);
			}
		}

		protected override void OnDisable()
		{
			if (_group != null) _group.UnregisterToggle(this);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}
}
