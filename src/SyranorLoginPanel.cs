/*
 * Panel with two tabs, login at index 0 and register at index 1, each shown by a SyranorLoginView.
 * Switching tabs hides the other view and shows the chosen one. Both views report replies to
 * OnLoginResult, which toasts and dismisses only when user data came back, leaving the panel open
 * on failure.
 */
using System.Linq;
using UnityEngine.UI;

public class SyranorLoginPanel : Panel {

	private TabGroup _tabs;
	private SyranorLoginView[] _views = new SyranorLoginView[2];

	protected override void Awake() {
		base.Awake();

		_tabs = transform.Find ("Wrapper/Header/Categories").GetComponent<TabGroup> ();
		_tabs.onTabChanged = OnTabChanged;

		_views [0] = transform.Find ("Wrapper/LoginContent").GetComponent<SyranorLoginView> ();
		_views [1] = transform.Find ("Wrapper/RegisterContent").GetComponent<SyranorLoginView> ();
		Utils.ForEach (_views, (SyranorLoginView v) => {
			v.onSubmitResult = OnLoginResult;
		});
	}

	private void OnTabChanged(CheckableButton b, int index) {
		ApplyObject (index);
	}

	protected override void ApplyObject(object obj) {
		// Null selects the login tab.
		int idx = obj == null ? 0 : Utils.Cast<int>(obj);
		_tabs.SetCurrent (idx, false);
		for (int i = 0; i < _views.Length; i++) {
			if (i != idx) {
				_views [i].gameObject.SetActive (false);
			}
		}
		_views [idx].Show ();
	}

	private void OnLoginResult(AuthResult result) {
		if (result.data != null) {
			UIController.ShowToastMessage ("Login successful");
			Dismiss ();
		}
	}
}
