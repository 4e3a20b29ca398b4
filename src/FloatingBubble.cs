using UnityEngine;

/// <summary>
/// A speech bubble panel that floats over a character in the scene, following the anchor that
/// GetAnchor picks for the shown object. With ignoreGlobalBehaviour it stays up while the camera
/// moves and beside the other panels, unlike other panels.
/// </summary>
public abstract class FloatingBubble : Panel {

    private static readonly Vector3 ANCHOR_OFFSET = Vector3.up * 1.5f;

    public bool ignoreGlobalBehaviour;

    private Transform _anchor;

    protected abstract Transform GetAnchor(object obj);

    protected override void ApplyObject(object obj) {
        _anchor = GetAnchor(obj);
        FollowAnchor();
    }

    protected override bool DismissOnCameraMove() {
        return !ignoreGlobalBehaviour;
    }

    protected override bool IsBesideOthers() {
        return ignoreGlobalBehaviour;
    }

    private void LateUpdate() {
        FollowAnchor();
    }

    /// <summary>
    /// Puts the bubble at the screen point above the anchor.
    /// </summary>
    private void FollowAnchor() {
        Camera camera = Camera.main;
        if (_anchor != null && camera != null) {
            transform.position = camera.WorldToScreenPoint(_anchor.position + ANCHOR_OFFSET);
        }
    }
}
