using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vehicle the player drives from an input panel: forward and reverse buttons give the
/// throttle, the steering wheel the turn. The engine runs while the player drives; then the
/// camera follows the vehicle and the engine sound follows its speed.
/// </summary>
public abstract class ControlledVehicle : MapVehicle {

    private const float MAX_TURN_ANGLE = 35f;
    private const float BRAKE_TORQUE = 10f;
    private const float TORQUE_SCALE = 100f;
    private const float WHEEL_RADIUS = 0.3f;
    private const float STABLE_SPEED_SQR = 0.01f;

    private float _throttle;
    private float _turn;
    private bool _engineOn;
    private bool _inputEnabled = true;
    private AudioSource _engineSound;
    private Vector3 _stablePosition;
    private Quaternion _stableRotation;

    protected float _currentVelocitySqrMagnitude;
    protected SoundData _engineSoundData;

    /// <summary>
    /// Visual wheels turned by code while set (during the intro, when no physics drives them).
    /// </summary>
    protected List<Transform> _wheels;

    protected abstract bool IsGrounded();

    protected abstract void Move(float torque, float brakeTorque, float turnAngle);

    protected override void Awake() {
        base.Awake();
        _stablePosition = transform.position;
        _stableRotation = transform.rotation;
    }

    public virtual void AttachToInputPanel(Transform inputPanel) {
        Transform steeringWheel = inputPanel.Find("SteeringWheel");
        if (steeringWheel != null) {
            steeringWheel.GetComponent<SteeringWheel>().onTurn = Turn;
        }
    }

    public abstract Transform GetInputPanel();

    public virtual void StartEngine() {
        _engineOn = true;
        GetInputPanel().gameObject.SetActive(true);
        CameraController.instance.Follow(() => transform.position, false, 1f);
        _engineSound = SoundManager.instance.Play(GetSoundKey(), gameObject, true);
        _engineSoundData = SoundManager.instance.GetSoundData(GetSoundKey());
    }

    public virtual void StopEngine() {
        _engineOn = false;
        Release();
        _turn = 0;
        Move(0, BRAKE_TORQUE * TORQUE_SCALE, 0);
        GetInputPanel().gameObject.SetActive(false);
        CameraController.instance.StopFollowing();
        if (_engineSound != null) {
            SoundManager.instance.Stop(_engineSound);
            _engineSound = null;
        }
        _rigidbody.isKinematic = true;
    }

    /// <summary>
    /// Forward button input, 0..1.
    /// </summary>
    public void MoveForward(float value) {
        if (_inputEnabled) {
            _throttle = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Reverse button input, 0..1.
    /// </summary>
    public void MoveBackward(float value) {
        if (_inputEnabled) {
            _throttle = -Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Both buttons released: the vehicle brakes.
    /// </summary>
    public void Release() {
        _throttle = 0;
    }

    /// <summary>
    /// Steering wheel input in degrees of the wheel; returns the turn angle applied to the
    /// steering axle.
    /// </summary>
    public float Turn(float angle) {
        _turn = _inputEnabled ? Mathf.Clamp(angle, -MAX_TURN_ANGLE, MAX_TURN_ANGLE) : 0;
        return _turn;
    }

    /// <summary>
    /// Lets the body compute its centre of mass from its colliders again, after parts were shown
    /// or hidden.
    /// </summary>
    public void ResetCenterOfMass() {
        _rigidbody.ResetCenterOfMass();
    }

    /// <summary>
    /// Remembers the current pose as the last stable one, where the vehicle is put back if it
    /// overturns.
    /// </summary>
    protected void UpdateStablePosition() {
        _stablePosition = transform.position;
        _stableRotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
    }

    protected virtual void Update() {
        if (_wheels != null) {
            // Rolling without slipping: the wheel turns by distance / radius.
            float degrees = Mathf.Sqrt(_currentVelocitySqrMagnitude) / WHEEL_RADIUS * Mathf.Rad2Deg * Time.deltaTime;
            _wheels.ForEach(w => w.Rotate(Vector3.right, degrees));
        }

        if (_engineSound != null && _engineSoundData != null) {
            _engineSound.pitch = CalculateEnginePitch(Mathf.Sqrt(_currentVelocitySqrMagnitude));
        }
    }

    protected virtual void FixedUpdate() {
        _currentVelocitySqrMagnitude = _rigidbody.velocity.sqrMagnitude;
        if (!_engineOn) {
            return;
        }

        if (IsGrounded()) {
            if (_currentVelocitySqrMagnitude < STABLE_SPEED_SQR && Vector3.Dot(transform.up, Vector3.up) > 0.9f) {
                UpdateStablePosition();
            }
        } else if (Vector3.Dot(transform.up, Vector3.up) < 0) {
            // Upside down: back to the last stable pose.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            transform.position = _stablePosition;
            transform.rotation = _stableRotation;
        }

        float torque = _throttle * GetMaxMotorPower() * TORQUE_SCALE;
        float brake = _throttle == 0 ? BRAKE_TORQUE * TORQUE_SCALE : 0;
        Move(torque, brake, _turn);
    }

    protected virtual void OnTriggerEnter(Collider collider) {
    }

    private void OnCollisionEnter(Collision collision) {
        // Kinetic energy of the hit: m * v^2 / 2 of the relative velocity.
        float energy = _rigidbody.mass * collision.relativeVelocity.sqrMagnitude / 2;
        HandleCollision(collision, energy);
    }

    /// <summary>
    /// Hook for subclasses that react to hits, given the kinetic energy of the hit.
    /// </summary>
    protected virtual void HandleCollision(Collision collision, float energy) {
    }

    protected virtual float CalculateEnginePitch(float rpm) {
        return Mathf.Clamp(rpm, _engineSoundData.pitchMin, _engineSoundData.pitchMax);
    }

    protected virtual float GetMaxMotorPower() {
        return 1f;
    }

    protected abstract string GetSoundKey();

    public bool engineOn {
        get { return _engineOn; }
    }

    public bool inputEnabled {
        get { return _inputEnabled; }
        set {
            _inputEnabled = value;
            if (!value) {
                Release();
                _turn = 0;
            }
        }
    }
}
