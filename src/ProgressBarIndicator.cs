using UnityEngine;

/// <summary>
/// Indicator with a progress bar. While locked for an animation the bar keeps its value and takes
/// the newest one when the flying points arrive.
/// </summary>
public class ProgressBarIndicator : Indicator {
	/// <summary>
	/// Seconds after which a lock is released even if nothing arrives.
	/// </summary>
	public const float LOCK_TIMEOUT = 3f;

	private ProgressBar _progressBar;
	private bool _locked;
	private float _pendingProgress;

	protected override void Awake() {
		base.Awake();
		_progressBar = GetComponentInChildren<ProgressBar>(true);
		if (_progressBar == null) {
			_progressBar = gameObject.AddComponent<ProgressButton>();
		}
	}

	public ProgressBar progressBar {
		get { return _progressBar; }
	}

	public void SetProgress(float progress) {
		_pendingProgress = progress;
		if (!_locked) {
			_progressBar.SetProgress(progress);
		}
	}

	public void LockForAnimation() {
		_locked = true;
		CancelInvoke("Unlock");
		Invoke("Unlock", LOCK_TIMEOUT);
	}

	public override void Animate(ProductCount pc) {
		Unlock();
		base.Animate(pc);
	}

	public override void StopAnimation() {
		base.StopAnimation();
		Unlock();
	}

	private void Unlock() {
		CancelInvoke("Unlock");
		_locked = false;
		_progressBar.SetProgress(_pendingProgress);
	}
}
