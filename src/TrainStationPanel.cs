using UnityEngine.UI;

/// <summary>
/// The train station's panel: the train waiting at it and the hint on how trains work.
/// </summary>
public class TrainStationPanel : Panel {
	private Train _train;

	protected override void Awake() {
		base.Awake();
		FindOrCreate<Button>("HelpButton").onClick.SetListener(() => UIController.instance.ShowTrainStationHintPanel(this, true));
	}

	protected override void ApplyObject(object obj) {
		_train = (Train) obj;
		SetTitle(Utils.GetLocalized("Building.TrainStation"));
	}

	public Train train {
		get { return _train; }
	}
}
