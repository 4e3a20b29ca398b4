using System;

/// <summary>
/// Asks for a second tap: the first tap on an object shows the message, a second tap on the same
/// object within CONFIRM_TIME confirms.
/// </summary>
public class DoubleClickConfirm {
	/// <summary>
	/// Seconds the first tap stays armed.
	/// </summary>
	public const double CONFIRM_TIME = 3;

	private readonly string _message;
	private object _armedObject;
	private DateTime _armedTime;

	public DoubleClickConfirm(string message) {
		_message = message;
	}

	/// <summary>
	/// True when this tap confirms the action on obj.
	/// </summary>
	public bool OnClick(object obj) {
		if (_armedObject != null && _armedObject.Equals(obj) && (DateTime.Now - _armedTime).TotalSeconds <= CONFIRM_TIME) {
			_armedObject = null;
			return true;
		}
		_armedObject = obj;
		_armedTime = DateTime.Now;
		UIController.ShowToastMessage(_message);
		return false;
	}
}
