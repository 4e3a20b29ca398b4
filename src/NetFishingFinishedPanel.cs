/*
 * Lists a fishing net's catch as name and count pairs and moves it into storage on collect,
 * closing on success or warning that storage is full.
 */
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Shows what the fishing net caught; collecting puts the catch in storage.
/// </summary>
public class NetFishingFinishedPanel : Panel {
	private FishingNet _net;
	private Text _catch;
	private Button _collectButton;

	protected override void Awake() {
		base.Awake();
		_catch = FindOrCreate<Text>("Catch");
		_collectButton = FindOrCreate<Button>("CollectButton");
		_collectButton.onClick.SetListener(Collect);
	}

	protected override void ApplyObject(object obj) {
		_net = (FishingNet) obj;
		SetTitle(Utils.GetLocalized("Building.FishingNet"));
		_catch.text = string.Join(", ", _net.GetCatch().Select(pc => string.Format("{0} x{1}", pc.product.GetName(), pc.count)).ToArray());
	}

	public void Collect() {
		// The first entry is read before CollectCatch so the storage-full alert can name it.
		ProductCount first = _net.GetCatch()[0];
		if (_net.CollectCatch()) {
			Dismiss();
		} else {
			UIController.instance.ShowStorageFullAlert(first);
		}
	}
}
