using System.Collections;
using UnityEngine;

/// <summary>
/// The progress of a collectible card: its bar grows by the collected amount when animated.
/// </summary>
public class CollectibleItemIndicator : Indicator {
	private ProgressBar _progressBar;

	protected override void Awake() {
		base.Awake();
		_progressBar = GetComponentInChildren<ProgressBar>(true);
		if (_progressBar == null) {
			_progressBar = gameObject.AddComponent<ProgressBar>();
		}
	}

	public ProgressBar progressBar {
		get { return _progressBar; }
	}

	protected override IEnumerator AnimationRoutine(ProductCount pc) {
		float from = _progressBar.value;
		float to = from + pc.count;
		float time = 0;
		while (time < ANIMATION_TIME) {
			time += Time.deltaTime;
			_progressBar.SetProgress(Mathf.Lerp(from, to, Mathf.Clamp01(time / ANIMATION_TIME)));
			yield return null;
		}
		OnAnimationEnd();
	}
}
