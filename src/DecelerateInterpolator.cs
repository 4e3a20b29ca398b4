using UnityEngine;

/// <summary>
/// Starts quickly and slows down: the mirror of AccelerateInterpolator. A factor of 1 gives an
/// upside-down parabola.
/// </summary>
public class DecelerateInterpolator : Interpolator
{
	private readonly float _doubleFactor;

	public DecelerateInterpolator() : this(1f)
	{
	}

	public DecelerateInterpolator(float factor)
	{
		_doubleFactor = 2f * factor;
	}

	public float GetInterpolation(float input)
	{
		return 1f - Mathf.Pow(1f - input, _doubleFactor);
	}
}
