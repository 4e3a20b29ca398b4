using UnityEngine.UI;

/// <summary>
/// Explains a part of the game: a title, a header, a picture (the content view) and up to three
/// short hints. The object goes to the content view (whether to animate it).
/// </summary>
public class HintsPanel : Dialog {
	private Text _header;
	private Text[] _hints;

	protected override void Awake() {
		base.Awake();
		_header = FindOrCreate<Text>("Header");
		_hints = new[] {
			FindOrCreate<Text>("Hints/Hint1"),
			FindOrCreate<Text>("Hints/Hint2"),
			FindOrCreate<Text>("Hints/Hint3")
		};
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		foreach (Text hint in _hints) {
			hint.text = null;
			hint.gameObject.SetActive(false);
		}
	}

	public new HintsPanel SetContentView(View view) {
		base.SetContentView(view);
		return this;
	}

	public new HintsPanel SetTitle(string title) {
		base.SetTitle(title);
		return this;
	}

	public HintsPanel SetHeader(string header) {
		_header.text = header;
		return this;
	}

	public HintsPanel SetHint1(string hint) {
		return SetHint(0, hint);
	}

	public HintsPanel SetHint2(string hint) {
		return SetHint(1, hint);
	}

	public HintsPanel SetHint3(string hint) {
		return SetHint(2, hint);
	}

	private HintsPanel SetHint(int index, string hint) {
		_hints[index].text = hint;
		_hints[index].gameObject.SetActive(true);
		return this;
	}
}
