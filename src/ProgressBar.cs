using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal bar: its "Content" child is scaled to value / maxValue and its "Text" child shows the
/// value through the formatter (or any text set directly).
/// </summary>
public class ProgressBar : MonoBehaviour {
	/// <summary>
	/// Turns the bar's value into its label.
	/// </summary>
	public abstract class Formatter {
		public abstract string Format(float value);
	}

	/// <summary>
	/// "value/max", both divided by the multiplier the bar's units are scaled by.
	/// </summary>
	public class SlashFormatter : Formatter {
		private readonly ProgressBar _bar;
		private readonly int _multiplier;

		public SlashFormatter(ProgressBar bar, int multiplier = 1) {
			_bar = bar;
			_multiplier = multiplier;
		}

		public override string Format(float value) {
			return string.Format("{0}/{1}", Mathf.FloorToInt(value / _multiplier), Mathf.FloorToInt(_bar.maxValue / _multiplier));
		}
	}

	/// <summary>
	/// The value as a percentage of 1, e.g. 0.25 gives "25%".
	/// </summary>
	public class PercentFormatter : Formatter {
		public override string Format(float value) {
			return string.Format("{0}%", Mathf.RoundToInt(value * 100));
		}
	}

	public float maxValue = 1;

	private float _value;
	private Formatter _formatter;
	private Transform _content;
	private Image _contentImage;
	private Text _text;

	protected virtual void Awake() {
		FindParts();
	}

	/// <summary>
	/// Finds (or makes) the bar's parts; a caller may set the bar up before its own Awake ran.
	/// </summary>
	private void FindParts() {
		_content = transform.Find("Content");
		if (_content == null) {
			_content = new GameObject("Content").transform;
			_content.SetParent(transform, false);
		}
		_contentImage = _content.gameObject.GetOrAddComponent<Image>();
		Transform text = transform.Find("Text");
		if (text == null) {
			text = new GameObject("Text").transform;
			text.SetParent(transform, false);
		}
		_text = text.gameObject.GetOrAddComponent<Text>();
	}

	public void SetFormatter(Formatter formatter) {
		_formatter = formatter;
		SetProgress(_value);
	}

	public void SetProgress(float value) {
		if (_content == null) {
			FindParts();
		}
		_value = value;
		float fraction = maxValue > 0 ? Mathf.Clamp01(value / maxValue) : 0;
		_content.localScale = new Vector3(fraction, 1, 1);
		if (_formatter != null) {
			_text.text = _formatter.Format(value);
		}
	}

	public void SetContentImageColor(Color color) {
		_contentImage.color = color;
	}

	public float value {
		get { return _value; }
	}

	public string text {
		get { return _text.text; }
		set { _text.text = value; }
	}
}
