using UnityEngine;

/// <summary>
/// Starts slowly and speeds up: input raised to twice the factor. A factor of 1 gives a parabola.
/// </summary>
public class AccelerateInterpolator : Interpolator
{
	private readonly float _doubleFactor;

	public AccelerateInterpolator() : this(1f)
	{
	}

	public AccelerateInterpolator(float factor)
	{
		_doubleFactor = 2f * factor;
	}

	public float GetInterpolation(float input)
	{
		return Mathf.Pow(input, _doubleFactor);
	}
}
