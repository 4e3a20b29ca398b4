/*
 * Turns a drag from one pointer into a steering angle, smooths it, reports it through onTurn and
 * rotates the wheel graphic about its z axis. OnPointerDown claims a pointer. Update follows that
 * pointer through InputModule until release, after which the angle eases back to zero.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;

public class SteeringWheel : MonoBehaviour, IPointerDownHandler {
    private const float DEAD_ZONE = 0.5f;
    private const float RESPONSIVENESS = 0.4f;
    public Func<float, float> onTurn;

    private float _currentSteeringAngle;
    private float _targetSteeringAngle;

    private float _currentRotation;
    private float _targetRotation;

    /// <summary>
    /// Half of the 60 degree range, so 30; beyond it the graphic follows the angle returned by
    /// onTurn.
    /// </summary>
    private float _deadAngle;

    private static readonly float MAX_SWIPE = 0.1f;
    private static readonly float MAX_STEERING_WHEEL_ANGLE = 60;

    [SerializeField]
    private float _rotationPivotOffsetCm = 3.0f;
    [SerializeField]
    private float _smoothFactor = 12.0f;

    private Vector2 _downPosition;

    private float _rotationPivotOffsetPx;

    private Vector3 _rotationPivot;

    private Interpolator _wheelInterpolator = new AdjustableSigmoidalInterpolator(0.5f, 0.4f);

    /// <summary>
    /// int.MinValue means no pointer is held, and a second touch is ignored until the first is
    /// released.
    /// </summary>
    private int _pointerId = int.MinValue;

    private void Awake() {
        _rotationPivotOffsetPx = Utils.CmToPx(_rotationPivotOffsetCm);

        _rotationPivot = transform.position;
        _deadAngle = MAX_STEERING_WHEEL_ANGLE * DEAD_ZONE;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (_pointerId == int.MinValue) {
            _pointerId = eventData.pointerId;
            _downPosition = eventData.position;

            // The pivot keeps the touch-down x, and Update only moves its y.
            _rotationPivot = _downPosition;
        }
    }

    private void Update() {
        if (_pointerId != int.MinValue) {
            if (InputModule.GetInputUp(_pointerId)) {
                _pointerId = int.MinValue;
                _targetSteeringAngle = 0;
            } else {
                Vector2 position = InputModule.GetPosition(_pointerId);

                // Keeps the pivot a fixed pixel distance below the finger, but never above the
                // wheel's own height.
                _rotationPivot.y = Mathf.Min(position.y - _rotationPivotOffsetPx, transform.position.y);

                // Signed angle in degrees between the pivot-to-start and pivot-to-finger
                // directions, which is then clamped to ±60.
                float swipeAngle = Mathf.DeltaAngle(
                    Mathf.Atan2(_downPosition.y - _rotationPivot.y, _downPosition.x - _rotationPivot.x) * Mathf.Rad2Deg,
                    Mathf.Atan2(position.y - _rotationPivot.y, position.x - _rotationPivot.x) * Mathf.Rad2Deg);

                _targetSteeringAngle = Mathf.Clamp(swipeAngle, -MAX_STEERING_WHEEL_ANGLE, MAX_STEERING_WHEEL_ANGLE);
            }
        }

        if (_currentSteeringAngle != _targetSteeringAngle) {
            // With a factor of 12 and a 1/60 s frame, each step covers 20% of the remaining gap.
            _currentSteeringAngle = Mathf.Lerp(_currentSteeringAngle, _targetSteeringAngle, _smoothFactor * Time.deltaTime);
            _targetRotation = _currentSteeringAngle;

            if (onTurn != null) {
                float angleFactor = Mathf.Abs(_currentSteeringAngle / MAX_STEERING_WHEEL_ANGLE);
                // Maps the 0..1 share of full lock to a signed turn of up to 40 degrees. onTurn
                // receives it negated, and its result is negated back.
                float turnAngle = 40f * _wheelInterpolator.GetInterpolation(angleFactor) * Utils.GetSign(_currentSteeringAngle);

                float correctedTurnAngle = -onTurn(-turnAngle);

                if (Mathf.Abs(_currentSteeringAngle) > _deadAngle) {
                    // Rescales the corrected 0..40 angle to the 0..60 wheel range, so for example
                    // 20 becomes 30.
                    _targetRotation = MAX_STEERING_WHEEL_ANGLE * correctedTurnAngle / 40f;
                }
            }

            _currentRotation = Mathf.Lerp(_currentRotation, _targetRotation, _smoothFactor * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, 0, _currentRotation);
        }
    }
}
