using UnityEngine.UI;

/// <summary>
/// Tells that the train is on its way; the object is the train.
/// </summary>
public class TrainAwaitView : View {
	private Text _text;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	protected override void ApplyObject(object obj) {
		_text.text = Utils.GetLocalized("Panel.Train.Await");
	}
}
