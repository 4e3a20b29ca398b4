/*
 * Sends a recovery code typed by the player to GameController.RecoverPlayer. The button stays
 * disabled while the request is pending, and the error callback enables it again and shows an
 * invalid-code toast.
 */
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Recovers a player's farm on this device from the recovery code of the account.
/// </summary>
public class RecoveryCodeView : View {
	private InputField _input;
	private Button _recoverButton;

	private void Awake() {
		_input = FindOrCreate<InputField>("Input");
		_recoverButton = FindOrCreate<Button>("RecoverButton");
		_recoverButton.onClick.SetListener(Recover);
	}

	protected override void ApplyObject(object obj) {
		_input.text = null;
		_recoverButton.interactable = true;
	}

	public void Recover() {
		// Empty input does nothing and leaves the button enabled.
		if (Utils.IsEmpty(_input.text)) {
			return;
		}
		_recoverButton.interactable = false;
		GameController.instance.RecoverPlayer(_input.text, OnError);
	}

	private bool OnError(UnityWebRequest request) {
		_recoverButton.interactable = true;
		UIController.ShowToastMessage(Utils.GetLocalized("UI.InvalidCode"));
		return true;
	}
}
