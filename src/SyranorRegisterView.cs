/*
 * Extends the login form with an email field and sends a registration instead of a login, reusing
 * the parent's validation, button locking, error display and result callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyranorRegisterView : SyranorLoginView {
	private InputField _emailField;

	public SyranorRegisterView()
	{
		
	}

	protected override void Awake ()
	{
		base.Awake ();
		_emailField = transform.Find ("Form/Email").GetComponentInChildren<InputField> ();
		_submitButton.GetComponentInChildren<Text>().text = "Register";
	}

	protected override void OnSubmit ()
	{
		var username = _usernameField.text;
		var password = _passwordField.text;
		var email = _emailField.text;

		// All three fields must pass validation together.
		if( IsInputValid( new string[] { username , password , email } ) ) {
			SetErrorStatus( null );
			// The buttons are locked before the request is sent, and the shared OnLoginResult
			// callback handles the reply.
			SetButtonsLocked( true );
			GameController.playerManager.syranor.Register( username , email , password , OnLoginResult );
		} else {
			SetErrorStatus( "Please enter login and password" );
		}
	}

	protected override void ResetForm ()
	{
		base.ResetForm ();
		_emailField.text = null;
	}
}
