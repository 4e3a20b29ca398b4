using System;
using UnityEngine.UI;

/// <summary>
/// The saved farm could not be loaded: tells the player and offers to recover the farm or to
/// reload the game.
/// </summary>
public class FarmStateErrorPanel : Panel {
	private Text _description;

	protected override void Awake() {
		base.Awake();
		dismissOutside = false;
		_closeButton.gameObject.SetActive(false);
		_description = FindOrCreate<Text>("Description");
		FindOrCreate<Button>("RecoverButton").onClick.SetListener(Recover);
		FindOrCreate<Button>("ReloadButton").onClick.SetListener(Reload);
	}

	protected override void ApplyObject(object obj) {
		Exception exception = (Exception) obj;
		SetTitle(Utils.GetLocalized("Panel.FarmState.Title"));
		_description.text = Utils.GetLocalized("Panel.FarmState.Unable", exception.Message);
	}

	public void Recover() {
		Dismiss();
		UIController.instance.ShowRecoveryCodePanel();
	}

	public void Reload() {
		Dismiss();
		GameController.instance.ReloadGame();
	}

	public override bool IsPriorityPanel() {
		return true;
	}
}
