using UnityEngine;

/// <summary>
/// An S curve with its middle at the given center and the given width of its steep part: input
/// well below the center gives about 0, well above about 1. The curve is scaled so that 0 maps to
/// 0 and 1 to 1 exactly.
/// </summary>
public class AdjustableSigmoidalInterpolator : Interpolator
{
	private readonly float _center;
	private readonly float _width;

	public AdjustableSigmoidalInterpolator(float center, float width)
	{
		_center = center;
		_width = width;
	}

	private float Sigmoid(float x)
	{
		// About 10 units of the logistic function span the steep part.
		return 1f / (1f + Mathf.Exp(-(x - _center) * 10f / _width));
	}

	public float GetInterpolation(float input)
	{
		float low = Sigmoid(0f);
		float high = Sigmoid(1f);
		return (Sigmoid(input) - low) / (high - low);
	}
}
