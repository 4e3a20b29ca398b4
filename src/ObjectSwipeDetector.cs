using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows a swipe of the pointer over the scene: every object of the layer mask the pointer
/// passes over (a ray as thick as raycastThickness) is handed once to OnSwipe. actionPerformed
/// tells whether the swipe did anything.
/// </summary>
public abstract class ObjectSwipeDetector {

    private int _layerMask;
    private HashSet<GameObject> _visited = new HashSet<GameObject>();
    private bool _finished;

    public float raycastThickness { get; set; }

    public bool actionPerformed { get; protected set; }

    protected ObjectSwipeDetector(int layerMask) {
        _layerMask = layerMask;
    }

    /// <summary>
    /// Handles one object under the swipe; returning false ends the swipe.
    /// </summary>
    protected abstract bool OnSwipe(GameObject obj);

    /// <summary>
    /// Checks what the pointer is over now. True while the swipe goes on, false once OnSwipe ended
    /// it or there is no camera.
    /// </summary>
    public bool Update() {
        Camera camera = Camera.main;
        if (_finished || camera == null) {
            return false;
        }
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        foreach (RaycastHit hit in Physics.SphereCastAll(ray, raycastThickness / 2, Mathf.Infinity, _layerMask)) {
            GameObject obj = hit.transform.gameObject;
            if (_visited.Add(obj) && !OnSwipe(obj)) {
                _finished = true;
                return false;
            }
        }
        return true;
    }
}
