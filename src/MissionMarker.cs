/*
 * Raises onStoppedInMarker once a tracked player body comes nearly to rest inside this trigger,
 * and shows or hides a pooled marker visual on request. OnTriggerEnter picks the body up,
 * OnTriggerStay watches its speed and drops it after firing, and OnTriggerExit drops it early.
 * Together these limit the event to at most one firing per entry.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MissionMarker : MonoBehaviour {
    private const float STOP_SPEED = 0.5f;

    [SerializeField]
    private LayerMask _layerMask;
    /// <summary>
    /// Starts with a no-op handler so it can be invoked with no subscribers.
    /// </summary>
    public event Action<Rigidbody> onStoppedInMarker = (_) => { };
    private Rigidbody _trackingRigidBody;

    private GameObject _marker;
    private bool _enabled;

    public void SetMarkerEnabled(bool enabled) {
        _enabled = enabled;

        if (enabled) {
            // The last lambda reads _enabled when it is called, not when it is registered, so it
            // sees a later SetMarkerEnabled(false).
            ObjectPool.GetObjectAsync("Prefabs/MissionMarker", (go) => {
              _marker = go;
              _marker.transform.SetParent(transform, false);
            }, (go) => _enabled);
        } else {
            if (_marker != null) {
                ObjectPool.Dispose(_marker, 0.0f);
  			    _marker = null;
            }
        }
    }

    private void OnTriggerEnter(Collider collider) {
        if (!collider.gameObject.MatchesLayerMask((int)_layerMask))
            return;

        Rigidbody rb = collider.GetComponentInParent<Rigidbody>();
        if (rb.gameObject.CompareTag("Player")) {
            _trackingRigidBody = rb;
        }
    }

    private void OnTriggerStay(Collider collider) {
        if (_trackingRigidBody != null) {
            var speedSqr = _trackingRigidBody.velocity.sqrMagnitude;
            // Squared speed is compared, so the 0.5 limit admits speeds below about 0.71.
            if (speedSqr < STOP_SPEED) {
                onStoppedInMarker(_trackingRigidBody);
                _trackingRigidBody = null;
            }
        }
    }

    private void OnTriggerExit(Collider collider) {
        if (!collider.gameObject.MatchesLayerMask((int)_layerMask))
            return;

        if (_trackingRigidBody == collider.GetComponentInParent<Rigidbody>()) {
            _trackingRigidBody = null;
        }
    }
}
