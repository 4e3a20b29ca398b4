using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Checkable button with a count badge ("Badge/Text"), an icon ("Icon") and a label ("Label").
/// A badge of "0" stays hidden unless showZeros is set.
/// </summary>
public class BadgedButton : CheckableButton {
	public bool showZeros;

	protected Image icon;
	private GameObject _badge;
	private Text _badgeText;
	private Text _label;

	protected override void Awake() {
		base.Awake();
		FindBadge();

		Transform iconTransform = transform.Find("Icon");
		icon = iconTransform != null ? iconTransform.GetComponent<Image>() : gameObject.GetOrAddComponent<Image>();
		Transform label = transform.Find("Label");
		if (label == null) {
			label = new GameObject("Label").transform;
			label.SetParent(transform, false);
		}
		_label = label.gameObject.GetOrAddComponent<Text>();
	}

	protected override void OnEnable() {
		base.OnEnable();
		UpdateBadge();
	}

	/// <summary>
	/// Found on first use: the counter beside the button may read or set the badge before the button wakes.
	/// </summary>
	private void FindBadge() {
		if (_badge != null) {
			return;
		}
		Transform badge = transform.Find("Badge");
		if (badge == null) {
			badge = new GameObject("Badge").transform;
			badge.SetParent(transform, false);
		}
		_badge = badge.gameObject;
		_badgeText = _badge.GetComponentInChildren<Text>(true);
		if (_badgeText == null) {
			_badgeText = _badge.AddComponent<Text>();
		}
		_badge.SetActive(false);
	}

	/// <summary>
	/// Null or empty hides the badge.
	/// </summary>
	public string badge {
		get { FindBadge(); return _badgeText.text; }
		set {
			FindBadge();
			_badgeText.text = value;
			_badge.SetActive(!string.IsNullOrEmpty(value) && (showZeros || value != "0"));
		}
	}

	public bool hasBadge {
		get { FindBadge(); return _badge.activeSelf; }
	}

	public void HideBadges() {
		FindBadge();
		_badgeText.text = null;
		_badge.SetActive(false);
	}

	/// <summary>
	/// Counts the badge again from the sources registered on its counter.
	/// </summary>
	public void UpdateBadge() {
		badgeCounter.UpdateCounter();
	}

	public BadgedButtonCounter badgeCounter {
		get { return gameObject.GetOrAddComponent<BadgedButtonCounter>(); }
	}

	protected string label {
		get { return _label.text; }
		set { _label.text = value; }
	}
}
