/*
 * Form that sends a username and password to the account client's Login and shows the outcome.
 * Submit requires both fields to be non-empty, clears the error and locks the button until
 * OnLoginResult runs. That shows the reply message on failure or clears the form on success,
 * unlocks the button, then forwards the reply to onSubmitResult. The hint is visible only while no
 * error is shown.
 */
using System;
using System.Linq;
using UnityEngine.UI;

public class SyranorLoginView : View {

	public Action<AuthResult> onSubmitResult;

	protected InputField _usernameField;
	protected InputField _passwordField;
	private Text _errorText;
	private Text _hintText;

	protected Button _submitButton;

	protected virtual void Awake() {
		_usernameField = transform.Find ("Form/Username").GetComponentInChildren<InputField> ();
		_passwordField = transform.Find ("Form/Password").GetComponentInChildren<InputField> ();
		_errorText = transform.Find ("Form/ErrorStatus").GetComponent<Text> ();
		_hintText = transform.Find ("Form/Hint").GetComponent<Text> ();
		_hintText.text = "Login to Syranor to continue the game on your web browser";

		_submitButton = transform.Find ("Form/SubmitButton").GetComponent<Button> ();
		Utils.SetListener(_submitButton.onClick, OnSubmit);
		_submitButton.GetComponentInChildren<Text> ().text = "Login";
	}

	protected override void ApplyObject (object obj) {
		
	}

	/// <summary>
	/// The button stays locked until a reply arrives; the client invokes the callback for every
	/// reply, failed ones included.
	/// </summary>
	protected virtual void OnSubmit() {
		string username = _usernameField.text;
		string password = _passwordField.text;
		if (IsInputValid (username, password)) {
			SetErrorStatus (null);
			SetButtonsLocked (true);
			GameController.playerManager.syranor.Login (username, password, OnLoginResult);
		} else {
			SetErrorStatus ("Please enter login and password");
		}
	}

	protected void OnLoginResult(AuthResult result) {
		if (result.data == null) {
			SetErrorStatus (result.message);
		} else {
			ResetForm ();
		}
		SetButtonsLocked (false);
		if (onSubmitResult != null) {
			onSubmitResult (result);
		}
	}

	protected virtual void ResetForm() {
		_usernameField.text = null;
		_passwordField.text = null;		
	}

	protected void SetErrorStatus(string status) {
		_errorText.text = status;
		_hintText.gameObject.SetActive (status == null);
	}

	protected void SetButtonsLocked(bool locked) {
		_submitButton.interactable = !locked;
	}

	/// <summary>
	/// All is true for an empty argument list, so a call with no strings passes.
	/// </summary>
	protected bool IsInputValid(params string[] input) {
		return input.All ((string s) => !Utils.IsEmpty(s));
	}
}
