using System.Collections;
using UnityEngine;

/// <summary>
/// Panel drawn on the 3D canvas, facing the camera. LockAppearance keeps it as it stands; Shake
/// jolts it (a card unlocked).
/// </summary>
public abstract class WorldSpacePanel : Panel {
	public const float SHAKE_TIME = 0.5f;
	public const float SHAKE_AMOUNT = 5f;

	private bool _locked;
	private Coroutine _shake;
	private Vector3 _restPosition;

	protected override void Awake() {
		base.Awake();
		_restPosition = transform.localPosition;
	}

	protected override Canvas GetCanvas() {
		return UIController.canvas3D;
	}

	public override void OnBeforeShow() {
		base.OnBeforeShow();
		_locked = false;
	}

	/// <summary>
	/// Turns the panel to the camera unless its appearance is locked.
	/// </summary>
	protected override void LazyUpdate() {
		if (!_locked && Camera.main != null) {
			transform.rotation = Camera.main.transform.rotation;
		}
	}

	public void LockAppearance() {
		LazyUpdate();
		_locked = true;
	}

	public void Shake() {
		StopShake();
		_restPosition = transform.localPosition;
		_shake = StartCoroutine(ShakeRoutine());
	}

	private IEnumerator ShakeRoutine() {
		float time = 0;
		while (time < SHAKE_TIME) {
			time += Time.deltaTime;
			float strength = SHAKE_AMOUNT * (1 - time / SHAKE_TIME);
			transform.localPosition = _restPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
			yield return null;
		}
		transform.localPosition = _restPosition;
		_shake = null;
	}

	private void StopShake() {
		if (_shake != null) {
			StopCoroutine(_shake);
			_shake = null;
			transform.localPosition = _restPosition;
		}
	}

	protected override void OnDisable() {
		base.OnDisable();
		StopShake();
	}

	protected override void OnDismiss() {
		base.OnDismiss();
		_locked = false;
	}
}
