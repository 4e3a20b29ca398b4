using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A HUD value (coins, gems, level...) that collected items fly to: animationTarget is where they
/// land, Animate plays the arrival and raises onAnimationEnd.
/// </summary>
public class Indicator : MonoBehaviour {
	/// <summary>
	/// Seconds the arrival animation lasts.
	/// </summary>
	public const float ANIMATION_TIME = 0.5f;

	public event Action<Indicator> onAnimationEnd;

	private Transform _animationTarget;
	private Text _text;
	private Coroutine _animation;

	protected virtual void Awake() {
		_animationTarget = transform.Find("Icon");
		if (_animationTarget == null) {
			_animationTarget = transform;
		}
		_text = GetComponentInChildren<Text>(true);
	}

	public Transform animationTarget {
		get { return _animationTarget; }
	}

	public void SetClickListener(UnityAction action) {
		gameObject.GetOrAddComponent<Button>().onClick.SetListener(action);
	}

	public void SetValue(long value) {
		if (_text != null) {
			_text.text = value.ToString();
		}
	}

	/// <summary>
	/// Plays the arrival of the items of pc.
	/// </summary>
	public virtual void Animate(ProductCount pc) {
		StopAnimation();
		_animation = StartCoroutine(AnimationRoutine(pc));
	}

	protected virtual IEnumerator AnimationRoutine(ProductCount pc) {
		// The target swells and settles back.
		float time = 0;
		while (time < ANIMATION_TIME) {
			time += Time.deltaTime;
			float scale = 1 + 0.2f * Mathf.Sin(Mathf.PI * Mathf.Clamp01(time / ANIMATION_TIME));
			_animationTarget.localScale = new Vector3(scale, scale, 1);
			yield return null;
		}
		OnAnimationEnd();
	}

	public virtual void StopAnimation() {
		if (_animation != null) {
			StopCoroutine(_animation);
			_animation = null;
			_animationTarget.localScale = Vector3.one;
		}
	}

	protected void OnAnimationEnd() {
		_animation = null;
		_animationTarget.localScale = Vector3.one;
		if (onAnimationEnd != null) {
			onAnimationEnd(this);
		}
	}
}
