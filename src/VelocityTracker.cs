/*
 * Estimates the average velocity of a position supplied by a callback. A coroutine samples it
 * every physics step and accumulates the displacement and fixed time since tracking began.
 * StartTracking resets the totals and takes the first sample. The getters divide total
 * displacement by total time, giving a mean over the whole span.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class VelocityTracker : MonoBehaviour {
	Coroutine _tracker;
	Func<Vector3> _updater;
	Vector3 _previous;
	Vector3 _totalDistance;
	float _totalTime;

	public void StartTracking(Func<Vector3> updateCallback) {
		StopTracking();
		_updater = updateCallback;
		_previous = updateCallback();
		_tracker = StartCoroutine(Tracker());
	}

	public void StopTracking() {
		if (_tracker != null)
			StopCoroutine(_tracker);
		_updater = null;
		_totalDistance = Vector3.zero;
		_totalTime = 0;
	}

	public float GetVelocityMagnitude() {
		return _totalDistance.magnitude / _totalTime;
	}

	public float GetVelocitySqrMagnitude() {
		// Divides by time squared to get squared speed without a square root. For example, 3 units
		// over 0.5 s gives 36.
		return _totalDistance.sqrMagnitude / (_totalTime * _totalTime);
	}

	public Vector3 GetVelocity() {
		return _totalDistance / _totalTime;
	}

	IEnumerator Tracker() {
		var wait = new WaitForFixedUpdate();
		while (true) {
			var current = _updater();
			// Summed deltas telescope to last sample minus first: positions 0, 2, 5 give 5.
			_totalDistance += current - _previous;
			_totalTime += Time.fixedDeltaTime;
			_previous = current;
			yield return wait;
		}
	}
}
