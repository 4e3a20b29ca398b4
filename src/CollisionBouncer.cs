using UnityEngine;

/// <summary>
/// A pooled physics body carrying a copy of some model (a wearable taken off an animal): it
/// follows the pointer while held, then falls and bounces on what it hits.
/// </summary>
public class CollisionBouncer : MonoBehaviour {

    private const float BOUNCE_SOUND_RANGE = 3f;

    private Rigidbody _rigidbody;
    private GameObject _model;

    private void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Carries a copy of the model where the model stands, so the original may be disposed.
    /// </summary>
    public void SetModel(GameObject model) {
        if (_model != null) {
            Destroy(_model);
        }
        transform.position = model.transform.position;
        transform.rotation = model.transform.rotation;
        _model = Instantiate(model, transform);
        _model.transform.localPosition = Vector3.zero;
        _model.transform.localRotation = Quaternion.identity;
    }

    public void MoveToPosition(Vector3 position) {
        _rigidbody.MovePosition(position);
        transform.position = position;
    }

    /// <summary>
    /// Lets go: physics takes the body from here.
    /// </summary>
    public void OnFreeFall() {
        _rigidbody.isKinematic = false;
    }

    private void OnCollisionEnter(Collision collision) {
        if (!_rigidbody.isKinematic) {
            new RegularImpactSound(BOUNCE_SOUND_RANGE).Trigger(gameObject);
        }
    }

    /// <summary>
    /// Drops the carried copy and returns the body to the pool.
    /// </summary>
    public void Dispose() {
        if (_model != null) {
            Destroy(_model);
            _model = null;
        }
        _rigidbody.isKinematic = true;
        ObjectPool.Dispose(gameObject);
    }

    public Rigidbody rigidbody {
        get { return _rigidbody; }
    }
}
