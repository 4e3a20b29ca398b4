/*
 * Drives a set of Interpolation targets from 0 to 1 over a fixed duration. A coroutine on the UI
 * controller advances time each frame, maps progress through the Interpolator curve and feeds the
 * factor to every target. Transform restarts from zero and cancels any running coroutine. Finish
 * jumps to the end, while Stop halts without a final step. onTransformationEnd fires once per run
 * and is then cleared, so callers subscribe again for each transform.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ValueInterpolator {

	public Action onTransformationEnd;
	public Action<float> onTransformationStep;
	private Interpolator _interpolator;
	private float _duration;
	protected float _time;
	private bool _isTransforming;
	private Coroutine _updater;
	private List<Interpolation> _interpolations = new List<Interpolation>();

	public ValueInterpolator() : this(5f) {}

	/// <summary>
	/// A decelerating curve with the given smoothing factor and a 4 second duration; the
	/// parameterless constructor passes factor 5.
	/// </summary>
	public ValueInterpolator(float smoothFactor) : this(new DecelerateInterpolator(smoothFactor), 4) {}

	public ValueInterpolator(Interpolator interpolator, float duration = 0.5f) {
		_interpolator = interpolator;
		_duration = duration;
	}

	public void SetInterpolator(Interpolator interpolator) {
		_interpolator = interpolator;
	}

	public void Transform(params Interpolation[] interpolations) {
		Transform((IEnumerable<Interpolation>)interpolations);
	}

	public void Transform(IEnumerable<Interpolation> interpolations) {
		// The old coroutine is stopped without running end handling. An interrupted run's
		// onTransformationEnd therefore stays subscribed and fires when this new run ends.
		if (_updater != null && UIController.instance != null) {
			UIController.instance.StopCoroutine(_updater);
		}
		_interpolations.Clear();
		_isTransforming = true;
		_interpolations.AddRange(interpolations);
		_time = 0;
		OnTransformationStart();
		_updater = UIController.instance.StartCoroutine(UpdateTransformations());
	}

	public void Finish() {
		// The step below adds one more frame time, but GetProgress clamps to 1, so targets land
		// exactly on their end values.
		_time = _duration;
		DoTransformationStep();
		OnTransformationEnd();
	}

	public void Stop() {
		// After a run has ended, this does nothing. No final step is applied, so targets keep
		// their current values.
		if (_updater != null && _isTransforming) {
			if (UIController.instance != null) {
				UIController.instance.StopCoroutine(_updater);
			}
			OnTransformationEnd();
		}
	}

	public float GetProgress() {
		// For example, _time 0.25 with duration 0.5 gives 0.5; any overshoot past the duration
		// reads as 1.
		return Mathf.Clamp(_time / _duration, 0f, 1f);
	}

	IEnumerator UpdateTransformations() {
		while(_isTransforming) {
			// Exact equality holds because of the clamp. The step that reaches 1 applies the final
			// values, and end handling runs on the following frame.
			if(!IsEndOfTransformation()) {
				DoTransformationStep();
				yield return null;
			} else {
				OnTransformationEnd();
				yield break;
			}
		}
	}

	void DoTransformationStep() {
		_time += Time.deltaTime;
		float progress = GetProgress();
		float step = _interpolator.GetInterpolation(progress);
		foreach (var interpolation in _interpolations)
			interpolation.Interpolate(step);
		if(onTransformationStep != null)
			onTransformationStep(progress);
	}

	bool IsEndOfTransformation() {
		return GetProgress() == 1f;
	}

	protected virtual void OnTransformationStart() {
	}

	protected virtual void OnTransformationEnd() {
		_isTransforming = false;
		if (onTransformationEnd != null) {
			onTransformationEnd();
			// Cleared after the call, so a handler assigned from inside the callback is discarded
			// as well.
			onTransformationEnd = null;
		}
		_updater = null;
	}

	public class NumberInterpolation : Interpolation {

		float _start;
		float _end;
		Action<float> _callback;

		public NumberInterpolation (float start, float end, Action<float> callback) {
			_callback = callback;
			_start = start;
			_end = end;
		}

		public void Interpolate(float factor) {
			// Mathf.Lerp clamps its factor to 0..1, so a curve that overshoots cannot push the
			// value past start or end.
			_callback(Mathf.Lerp(_start, _end, factor));
		}
	}

	public bool isTransforming {
		get { return _isTransforming;}
	}

	public float duration {
		get { return _duration;}
	}
	public interface Interpolation {

		void Interpolate(float factor);
	}
}
