using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pointing hand hovering over a target to guide the player. All pointers shown are tracked so
/// they can be dismissed together when the state resets.
/// </summary>
public class TutorialPointer : MonoBehaviour {

    private const string PREFAB = "Prefabs/UI/TutorialPointer";
    private const float BOB_HEIGHT = 0.3f;
    private const float BOB_SPEED = 4f;

    private static readonly List<TutorialPointer> _active = new List<TutorialPointer>();

    private Transform _target;

    /// <summary>
    /// Shows a pointer over the target.
    /// </summary>
    public static TutorialPointer Show(Transform target) {
        GameObject go = ObjectPool.GetObject<GameObject>(PREFAB);
        TutorialPointer pointer = Utils.GetOrAddComponent<TutorialPointer>(go);
        pointer._target = target;
        go.SetActive(true);
        return pointer;
    }

    public static void DismissAll() {
        // Copied first: dismissing removes the pointer from the list.
        foreach (TutorialPointer pointer in _active.ToArray()) {
            pointer.Dismiss();
        }
    }

    public void Dismiss() {
        _target = null;
        ObjectPool.Dispose(gameObject);
    }

    private void OnEnable() {
        _active.Add(this);
    }

    private void OnDisable() {
        _active.Remove(this);
    }

    private void Update() {
        if (_target != null) {
            transform.position = _target.position + Vector3.up * (1 + BOB_HEIGHT * Mathf.Sin(Time.time * BOB_SPEED));
        }
    }
}
