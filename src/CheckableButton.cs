using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Button with a checked state (shown by its "Checked" child, the "Unchecked" child shows the
/// opposite) and an optional tooltip that a long press opens.
/// </summary>
public class CheckableButton : Button {
	/// <summary>
	/// Seconds a press must last to open the tooltip.
	/// </summary>
	public const float TOOLTIP_DELAY = 0.5f;

	public Action<CheckableButton> onTooltip;

	private bool _isChecked;
	private Transform _checkedView;
	private Transform _uncheckedView;
	private Coroutine _tooltipRoutine;

	protected override void Awake() {
		base.Awake();
		_checkedView = transform.Find("Checked");
		_uncheckedView = transform.Find("Unchecked");
	}

	public bool isChecked {
		get { return _isChecked; }
		set {
			_isChecked = value;
			if (_checkedView != null) {
				_checkedView.gameObject.SetActive(value);
			}
			if (_uncheckedView != null) {
				_uncheckedView.gameObject.SetActive(!value);
			}
		}
	}

	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		if (onTooltip != null) {
			_tooltipRoutine = StartCoroutine(ShowTooltipDelayed());
		}
	}

	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		if (_tooltipRoutine != null) {
			StopCoroutine(_tooltipRoutine);
			_tooltipRoutine = null;
		}
	}

	private IEnumerator ShowTooltipDelayed() {
		yield return new WaitForSeconds(TOOLTIP_DELAY);
		_tooltipRoutine = null;
		onTooltip(this);
	}
}
