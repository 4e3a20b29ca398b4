/// <summary>
/// Changes at a constant rate: the output is the input.
/// </summary>
public class LinearInterpolator : Interpolator
{
	public float GetInterpolation(float input)
	{
		return input;
	}
}
