/*
 * Touch returns true at most once per interval of game time and records when it did; starting
 * _lastTime at float.MinValue lets the first call pass.
 */
using UnityEngine;

public class SimpleDelay {
    float _interval;
    float _lastTime = float.MinValue;

    public SimpleDelay(float interval) {
        _interval = interval;
    }

    public bool Touch() {
        float time = Time.time;
        if(time - _interval >= _lastTime) {
            _lastTime = time;
            return true;
        }
        return false;
    }
}
