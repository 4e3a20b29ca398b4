using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every piece of UI that shows one object. Show parents and activates the view, then
/// ApplyObject fills it; while the view is enabled LazyUpdate runs once per UPDATE_INTERVAL, unless
/// UpdateSelf says the view refreshes itself some other way.
/// </summary>
public abstract class View : MonoBehaviour {
	/// <summary>
	/// Seconds between two LazyUpdate calls.
	/// </summary>
	public const float UPDATE_INTERVAL = 1f;

	/// <summary>
	/// The object the view currently shows.
	/// </summary>
	protected object _object;

	private Coroutine _updateRoutine;
	private bool _applied;

	protected abstract void ApplyObject(object obj);

	public View Show() {
		return Show(null);
	}

	public View Show(object obj) {
		return Show(obj, (Transform) null);
	}

	/// <summary>
	/// A null parent keeps the view where it is.
	/// </summary>
	public virtual View Show(object obj, Transform parent) {
		if (parent != null) {
			transform.SetParent(parent, false);
		}
		gameObject.SetActive(true);
		Recreate(obj);
		return this;
	}

	/// <summary>
	/// Fills the view again from the object it already shows.
	/// </summary>
	public void Recreate() {
		Recreate(_object);
	}

	public virtual void Recreate(object obj) {
		_object = obj;
		_applied = true;
		ApplyObject(obj);
	}

	public virtual bool IsShowing() {
		return gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Returning false stops the periodic LazyUpdate.
	/// </summary>
	protected virtual bool UpdateSelf() {
		return true;
	}

	/// <summary>
	/// Periodic refresh of time dependent content (timers, progress).
	/// </summary>
	protected virtual void LazyUpdate() {
	}

	protected virtual void OnEnable() {
		_updateRoutine = StartCoroutine(UpdateRoutine());
	}

	protected virtual void OnDisable() {
		if (_updateRoutine != null) {
			StopCoroutine(_updateRoutine);
			_updateRoutine = null;
		}
	}

	private IEnumerator UpdateRoutine() {
		WaitForSeconds wait = new WaitForSeconds(UPDATE_INTERVAL);
		// The first refresh comes on the next frame, once Show has applied the object.
		yield return null;
		while (true) {
			// Nothing is shown before the first ApplyObject, so there is nothing to refresh.
			if (_applied && UpdateSelf()) {
				LazyUpdate();
			}
			yield return wait;
		}
	}

	/// <summary>
	/// Runs the action after delay seconds.
	/// </summary>
	protected void Invoke(Action action, float delay) {
		StartCoroutine(InvokeRoutine(action, delay));
	}

	private IEnumerator InvokeRoutine(Action action, float delay) {
		yield return new WaitForSeconds(delay);
		action();
	}

	/// <summary>
	/// Runs the action on the next frame.
	/// </summary>
	protected void RunNextFrame(Action action) {
		StartCoroutine(RunNextFrameRoutine(action));
	}

	private IEnumerator RunNextFrameRoutine(Action action) {
		yield return null;
		action();
	}

	/// <summary>
	/// Finds the child at path, or creates it with the component when the prefab lacks it, so that
	/// a bare prefab still gets the parts the view works with.
	/// </summary>
	protected T FindOrCreate<T>(string path) where T : Component {
		Transform node = transform;
		foreach (string name in path.Split('/')) {
			Transform child = node.Find(name);
			if (child == null) {
				child = new GameObject(name).transform;
				child.SetParent(node, false);
			}
			node = child;
		}
		return node.gameObject.GetOrAddComponent<T>();
	}
}
