/*
 * Awake turns off closing by outside taps and hides the close button, which leaves Accept to
 * record the current terms and dismiss the panel; the other two buttons open the terms and privacy
 * pages.
 */
using UnityEngine.UI;

/// <summary>
/// The terms of service must be accepted before the game starts; the panel stays until then.
/// </summary>
public class TosAcceptPanel : Panel {
	private Text _description;

	protected override void Awake() {
		base.Awake();
		dismissOutside = false;
		_closeButton.gameObject.SetActive(false);
		_description = FindOrCreate<Text>("Description");
		FindOrCreate<Button>("AcceptButton").onClick.SetListener(Accept);
		FindOrCreate<Button>("TermsButton").onClick.SetListener(() => Utils.OpenURL(Utils.TERMS_OF_SERVICE));
		FindOrCreate<Button>("PrivacyButton").onClick.SetListener(() => Utils.OpenURL(Utils.PRIVACY_POLICY));
	}

	protected override void ApplyObject(object obj) {
		SetTitle(Utils.GetLocalized("Panel.Settings.TermsOfService"));
		// Players who accepted an earlier version see the updated-terms text instead of the
		// first-time prompt.
		_description.text = Utils.GetLocalized(Utils.HasTosAcceptedBefore() ? "Panel.Tos.Updated" : "Panel.Tos.Accept");
	}

	public void Accept() {
		Utils.AcceptCurrentTOS();
		Dismiss();
	}

	public override bool IsPriorityPanel() {
		return true;
	}
}
