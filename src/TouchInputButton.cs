using System;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class TouchInputButton : Button {
    private const float SEQUENCE_DURATION = 0.3f;

    public Action<float> onTouchInput;
    public Action<float> onSequentialInput;
    public Action onTouchEnd;

    [SerializeField]
    private InterpolatorType _interpolatorType;
    private Interpolator _pressInterpolator;

    [SerializeField]
    private float _interpolationTime = 1.0f;
    [SerializeField]
    private float _startValue = 0;
    [SerializeField]
    private float _endValue = 1.0f;

    [SerializeField]
    private KeyCode[] _keys = new KeyCode[0];

    private float _sequenceDuration = SEQUENCE_DURATION;

    private float _pressValue;

    private float _sequentialValue;
    private float _lastSequenceTime;

    private ValueInterpolator _pressValueInterpolator;

    private ButtonTransitionAnimator _animator;

    private int _pointerId = int.MinValue;

    public enum InterpolatorType {
        Linear,
        Accelerate,
        Decelerate
    }

    protected override void Awake() {
        base.Awake();

        if (_interpolatorType == InterpolatorType.Accelerate) {
            _pressInterpolator = new AccelerateInterpolator(1);
        } else if (_interpolatorType == InterpolatorType.Decelerate) {
            _pressInterpolator = new DecelerateInterpolator();
        } else {
            _pressInterpolator = new LinearInterpolator();
        }

        _animator = GetComponent<ButtonTransitionAnimator>();
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerDown(eventData);
        _pointerId = eventData.pointerId;

        BeginPress();
    }

    private void BeginPress() {
        if (onSequentialInput != null) {
            _sequentialValue = 1;
            onSequentialInput(_sequentialValue);

            _sequenceDuration = SEQUENCE_DURATION;
            _lastSequenceTime = Time.time;
        }

        StartPressInterpolation();
    }

    private void UpdatePress() {
        if (onTouchInput != null) {
            onTouchInput(_pressValue);
        }

        if (onSequentialInput != null && Time.time - _lastSequenceTime > _sequenceDuration) {
            _lastSequenceTime = Time.time;
            onSequentialInput(_sequentialValue);

            _sequenceDuration -= 0.05f;

            if (_sequenceDuration <= 0) {
                if (_sequentialValue < 10) {
                    _sequentialValue *= 10;
                }
            }
        }
    }

    private void EndPress() {
        _pointerId = int.MinValue;

        _pressValue = 0;

        if (onTouchEnd != null) {
            onTouchEnd();
        }
    }

    private void Update() {
        if (_pointerId != int.MinValue) {
            UpdatePress();

            if (InputModule.GetInputUp(_pointerId)) {
                EndPress();
            }
        }

        #if UNITY_EDITOR
        foreach (var key in _keys) {
            if (Input.GetKeyDown(key)) {
                BeginPress();
            } else if (Input.GetKey(key)) {
                UpdatePress();
            } else if (Input.GetKeyUp(key)) {
                EndPress();
            }
        }
        #endif
    }

    private void StartPressInterpolation() {
        if (_pressValueInterpolator != null && _pressValueInterpolator.isTransforming) {
            _pressValueInterpolator.Stop();
        }

        _pressValueInterpolator = new ValueInterpolator(_pressInterpolator, _interpolationTime);
        _pressValueInterpolator.Transform(new ValueInterpolator.Interpolation[] {
            new ValueInterpolator.NumberInterpolation(_startValue, _endValue, (value) => _pressValue = value)
        });
    }
}
