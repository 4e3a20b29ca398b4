// Stand-in of the Unity engine: InputField, editable text; setting text fires onValueChanged, ending an edit fires onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] private string _text = string.Empty;
		[SerializeField] private int _characterLimit;
		[SerializeField] private Text _textComponent;
		[SerializeField] private Graphic _placeholder;
		[SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();
		[SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();

		public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
		public Text textComponent { get { return _textComponent; } set { _textComponent = value; } }
		public Graphic placeholder { get { return _placeholder; } set { _placeholder = value; } }

		/// <summary>Maximum number of characters; 0 is no limit.</summary>
		public int characterLimit {
			get { return _characterLimit; }
			set {
				_characterLimit = Math.Max(0, value);
				SetText(_text, true);
			}
		}

		public string text {
			get { return _text; }
			set { SetText(value, true); }
		}

		public void SetTextWithoutNotify(string value) { SetText(value, false); }

		private void SetText(string value, bool sendCallback)
		{
			value = value ?? string.Empty;
			// Newlines are kept here, unlike Unity's default single-line field, which removes
			// them.
			if (_characterLimit > 0 && value.Length > _characterLimit) {
				value = value.Substring(0, _characterLimit);
			}
			if (value == _text) return;
			_text = value;
			// This stub leaves the placeholder alone; Unity enables it only while the text is
			// empty.
			if (_textComponent != null) _textComponent.text = _text;
			if (sendCallback) _onValueChanged.Invoke(_text);
		}

		/// <summary>Ends editing: onEndEdit gets the text, as when the player closes the keyboard.</summary>
		public void DeactivateInputField()
		{
			_onEndEdit.Invoke(_text);
		}
	}
}
