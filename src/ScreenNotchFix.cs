/*
 * Sets the left or right edge offset of this RectTransform on devices where Utils.IsIphoneX() is
 * true. Awake records the authored offsets first. While the component is enabled, ApplyOffset runs
 * with the current InputModule orientation and again on each orientation change. It insets only
 * when the orientation equals _orientation and otherwise restores the recorded offsets.
 */
using UnityEngine;

/// <summary>
/// Adjust screen safe zones according to iPhone X
/// </summary>
public class ScreenNotchFix : MonoBehaviour {
    [SerializeField]
    float _offset = 0;
    [SerializeField]
    DeviceOrientation _orientation = DeviceOrientation.LandscapeLeft;

    Vector2 _offsetMinDefault;
    Vector2 _offsetMaxDefault;

    void Awake() {
        var rect = transform as RectTransform;
        _offsetMinDefault = rect.offsetMin;
        _offsetMaxDefault = rect.offsetMax;
    }

    void OnEnable() {
        if (Utils.IsIphoneX()) {
            ApplyOffset(InputModule.orientation);
            InputModule.onOrientationChange += ApplyOffset;
        }
    }

    void OnDisable() {
        InputModule.onOrientationChange -= ApplyOffset;
    }

    void ApplyOffset(DeviceOrientation orientation) {
        var rect = transform as RectTransform;
        if (orientation == _orientation) {
            if (orientation == DeviceOrientation.LandscapeLeft) {
                // With _offset 5, offsetMin.x becomes 24 and y is kept.
                rect.offsetMin = new Vector2(19 + _offset, rect.offsetMin.y);
            } else if (orientation == DeviceOrientation.LandscapeRight) {
                // _offset is added here too, so _offset 5 gives offsetMax.x of -14, a smaller
                // right inset.
                rect.offsetMax = new Vector2(-19 + _offset, rect.offsetMax.y);
            }
        } else {
            Reset();
        }
    }

    public void Reset() {
        var rect = transform as RectTransform;
        rect.offsetMin = _offsetMinDefault;
        rect.offsetMax = _offsetMaxDefault;
    }
}
