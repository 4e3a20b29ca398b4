using UnityEngine;

/// <summary>
/// Moves a hooked fish in circles around a point under the water until it is landed, and shows
/// or hides its model.
/// </summary>
public class FishMovementController : MonoBehaviour {

    private const float RADIUS = 0.6f;
    private const float ANGULAR_SPEED = 90f;

    private Vector3 _center;
    private bool _moving;
    private float _angle;

    /// <summary>
    /// Starts circling around center from the fish's current bearing.
    /// </summary>
    public void MoveAround(Vector3 center) {
        _center = center;
        Vector3 offset = transform.position - center;
        _angle = Mathf.Atan2(offset.z, offset.x) * Mathf.Rad2Deg;
        _moving = true;
    }

    public void Stop() {
        _moving = false;
    }

    public void SetVisible(bool visible) {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
            r.enabled = visible;
        }
    }

    private void Update() {
        if (!_moving) {
            return;
        }
        _angle += ANGULAR_SPEED * Time.deltaTime;
        float rad = _angle * Mathf.Deg2Rad;
        Vector3 next = _center + new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad)) * RADIUS;
        Vector3 direction = next - transform.position;
        if (direction.sqrMagnitude > 0) {
            transform.rotation = Quaternion.LookRotation(direction);
        }
        transform.position = next;
    }

    private void OnDisable() {
        _moving = false;
    }
}
