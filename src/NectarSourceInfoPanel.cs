/*
 * Displays one flower bed's nectar against its capacity and lets the player refill it; ApplyObject
 * binds the bed, LazyUpdate redraws bar and button, and dismissal returns focus to the bed.
 */
using UnityEngine.UI;

/// <summary>
/// Shows the nectar of a flower bed against its capacity; the water button refills it.
/// </summary>
public class NectarSourceInfoPanel : Panel {
	private NectarSource _source;
	private ProgressBar _nectarBar;
	private Button _waterButton;

	protected override void Awake() {
		base.Awake();
		_nectarBar = FindOrCreate<ProgressBar>("NectarBar");
		_nectarBar.SetFormatter(new ProgressBar.SlashFormatter(_nectarBar));
		_waterButton = FindOrCreate<Button>("WaterButton");
		_waterButton.onClick.SetListener(Water);
	}

	protected override void ApplyObject(object obj) {
		_source = (NectarSource) obj;
		SetTitle(Product.GetName(_source.GetType()));
		LazyUpdate();
	}

	protected override void LazyUpdate() {
		_nectarBar.maxValue = _source.capacity;
		_nectarBar.SetProgress(_source.nectar);
		// The button is live only below capacity: 7 of 10 enables it, 10 of 10 disables it.
		_waterButton.interactable = _source.nectar < _source.capacity;
	}

	public void Water() {
		_source.Water();
		LazyUpdate();
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_source.OnFocusLost();
	}
}
