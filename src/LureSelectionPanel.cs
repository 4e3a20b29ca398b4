using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the lures in storage; picking one starts fishing from the boat with it.
/// </summary>
public class LureSelectionPanel : Panel {
	private FishingBoat _boat;
	private Transform _lures;
	private readonly List<Button> _buttons = new List<Button>();

	protected override void Awake() {
		base.Awake();
		_lures = FindOrCreate<Transform>("Lures");
	}

	protected override void ApplyObject(object obj) {
		_boat = (FishingBoat) obj;
		SetTitle(Utils.GetLocalized("Panel.FishingShop.Title"));
		List<Lure> lures = Storage.GetProducts<Lure>(null);
		for (int i = 0; i < lures.Count; i++) {
			if (i == _buttons.Count) {
				GameObject go = new GameObject("Lure" + i);
				go.transform.SetParent(_lures, false);
				new GameObject("Text").AddComponent<Text>().transform.SetParent(go.transform, false);
				_buttons.Add(go.AddComponent<Button>());
			}
			Lure lure = lures[i];
			Button button = _buttons[i];
			button.GetComponentInChildren<Text>().text = string.Format("{0} x{1}", lure.GetName(), lure.GetStorageCount());
			button.interactable = lure.GetStorageCount() > 0;
			button.onClick.SetListener(() => SelectLure(lure));
			button.gameObject.SetActive(true);
		}
		for (int i = lures.Count; i < _buttons.Count; i++) {
			_buttons[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts fishing with the lure; the panel stays when the boat cannot fish now.
	/// </summary>
	public void SelectLure(Lure lure) {
		if (_boat.StartFishing(lure)) {
			Dismiss();
		} else {
			UIController.ShowToastMessage(Utils.GetLocalized("UI.CannotFishNow"));
		}
	}
}
