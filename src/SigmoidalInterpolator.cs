/*
 * Returns exactly 0 and 1 for those inputs, and Utils.SigmoidalRange(1, input) for anything else.
 */
using UnityEngine;

public class SigmoidalInterpolator : Interpolator {
    public float GetInterpolation(float input) {

        if(input == 0f) {
            return 0f;
        }

        if (input == 1f) {
            return 1f;
        }

        return Utils.SigmoidalRange(1f, input);
    }
}
