using UnityEngine;

/// <summary>
/// Moves its object to a target position at GetMovementSpeed() units per second, optionally eased
/// by an Interpolator, turning toward the way it goes (or to a given rotation). Arrival calls
/// OnDestinationReached; stopping, whether on arrival or by StopMoving, calls OnStop.
/// </summary>
public class MovementController : MonoBehaviour {

    private const float BASE_SPEED = 1.5f;
    private const float TURN_SPEED = 6f;
    private const float GROUND_PROBE = 5f;

    protected Rigidbody _rigidBody;
    protected Quaternion _targetRotation;

    private Interpolator _interpolator;
    private Vector3 _startPosition;
    private Vector3 _targetPosition;
    private float _distance;
    private float _progress;
    private bool _hasTarget;
    private bool _isMoving;
    private bool _keepRotation;
    private bool _autoLocation = true;
    private int _groundMask;

    public virtual void Awake() {
        _rigidBody = GetComponent<Rigidbody>();
        _targetRotation = transform.rotation;
        _groundMask = LayerMask.GetMask("Ground");
    }

    /// <summary>
    /// Eases progress along each move; null moves at an even speed.
    /// </summary>
    public void SetInterpolator(Interpolator interpolator) {
        _interpolator = interpolator;
    }

    /// <summary>
    /// With auto location on, the mover is kept on the ground under it while moving.
    /// </summary>
    public void SetAutoLocation(bool autoLocation) {
        _autoLocation = autoLocation;
    }

    public void MoveToTarget(Vector3 position) {
        MoveToTarget(position, false);
    }

    /// <summary>
    /// Heads for the position, turning to face the way. With keepMoving the mover does not slow
    /// down to a stop at the target (it goes on to another one), so no easing is applied.
    /// </summary>
    public void MoveToTarget(Vector3 position, bool keepMoving) {
        _keepRotation = false;
        StartMove(position, keepMoving);
    }

    public void MoveToTarget(Vector3 position, Quaternion rotation) {
        MoveToTarget(position, rotation, false);
    }

    /// <summary>
    /// Heads for the position and turns to the given rotation on the way.
    /// </summary>
    public void MoveToTarget(Vector3 position, Quaternion rotation, bool keepMoving) {
        StartMove(position, keepMoving);
        _keepRotation = true;
        _targetRotation = rotation;
    }

    private void StartMove(Vector3 position, bool keepMoving) {
        _startPosition = currentPosition;
        _targetPosition = position;
        _distance = Vector3.Distance(_startPosition, _targetPosition);
        _progress = 0;
        _hasTarget = true;
        if (keepMoving) {
            _interpolator = null;
        }
        SetIsMoving(true);
    }

    /// <summary>
    /// Stops where the mover is now.
    /// </summary>
    public void StopMoving() {
        _hasTarget = false;
        SetIsMoving(false);
        OnStop();
    }

    /// <summary>
    /// Turns the mover to the rotation.
    /// </summary>
    public void SetRotation(Quaternion rotation) {
        _keepRotation = true;
        _targetRotation = rotation;
    }

    /// <summary>
    /// Turns the mover around its vertical axis to face the main camera.
    /// </summary>
    public void LookAtCamera() {
        Camera camera = Camera.main;
        if (camera == null) {
            return;
        }
        Vector3 direction = camera.transform.position - transform.position;
        direction.y = 0;
        if (direction.sqrMagnitude > 0) {
            SetRotation(Quaternion.LookRotation(direction));
        }
    }

    protected virtual void SetIsMoving(bool moving) {
        _isMoving = moving;
    }

    /// <summary>
    /// Called on arrival; the base stops the mover.
    /// </summary>
    protected virtual void OnDestinationReached() {
        OnStop();
    }

    public virtual void OnStop() {
    }

    /// <summary>
    /// Called when the mover's trigger touches another collider.
    /// </summary>
    protected virtual void HandleTrigerCollision(Collider other) {
    }

    public virtual float GetMovementSpeed() {
        return 1f;
    }

    public virtual bool HasTargetRotation() {
        return Quaternion.Angle(_targetRotation, currentRotation) <= 1f;
    }

    protected virtual void FixedUpdate() {
        if (_hasTarget) {
            Step(Time.fixedDeltaTime);
        }
        if (Quaternion.Angle(_targetRotation, currentRotation) > 0.1f) {
            SetPose(currentPosition, Quaternion.Slerp(currentRotation, _targetRotation, TURN_SPEED * Time.fixedDeltaTime));
        }
    }

    private void Step(float deltaTime) {
        float speed = GetMovementSpeed() * BASE_SPEED;
        _progress = _distance <= 0 ? 1 : Mathf.Min(1, _progress + speed * deltaTime / _distance);
        float eased = _interpolator != null ? _interpolator.GetInterpolation(_progress) : _progress;
        Vector3 position = Vector3.Lerp(_startPosition, _targetPosition, eased);

        if (_autoLocation) {
            RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * GROUND_PROBE, Vector3.down, out hit, GROUND_PROBE * 2, _groundMask)) {
                position.y = hit.point.y;
            }
        }

        if (!_keepRotation) {
            Vector3 direction = _targetPosition - _startPosition;
            direction.y = 0;
            if (direction.sqrMagnitude > 0) {
                _targetRotation = Quaternion.LookRotation(direction);
            }
        }

        SetPose(position, currentRotation);

        if (_progress >= 1) {
            _hasTarget = false;
            SetIsMoving(false);
            OnDestinationReached();
        }
    }

    private void SetPose(Vector3 position, Quaternion rotation) {
        transform.position = position;
        transform.rotation = rotation;
        if (_rigidBody != null) {
            _rigidBody.position = position;
            _rigidBody.rotation = rotation;
        }
    }

    private void OnTriggerEnter(Collider other) {
        HandleTrigerCollision(other);
    }

    private Vector3 currentPosition {
        get { return _rigidBody != null ? _rigidBody.position : transform.position; }
    }

    private Quaternion currentRotation {
        get { return _rigidBody != null ? _rigidBody.rotation : transform.rotation; }
    }

    public bool isMoving {
        get { return _isMoving; }
    }
}
