using UnityEngine.UI;

/// <summary>
/// Names a decoration of the farm; the camera lets go of it when the panel closes.
/// </summary>
public class DecorationInfoPanel : Panel {
	private Decoration _decoration;
	private Text _description;

	protected override void Awake() {
		base.Awake();
		_description = FindOrCreate<Text>("Description");
	}

	protected override void ApplyObject(object obj) {
		_decoration = (Decoration) obj;
		SetTitle(Product.GetName(_decoration.GetType()));
		_description.text = Product.GetDescription(_decoration.GetType());
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_decoration.OnFocusLost();
	}
}
