/// <summary>
/// Reaches the end and bounces back on it a few times, each bounce smaller, like a dropped ball.
/// </summary>
public class BounceInterpolator : Interpolator
{
	private static float Bounce(float t)
	{
		return t * t * 8f;
	}

	public float GetInterpolation(float input)
	{
		// Four parabolic arcs of shrinking height that meet at 1.
		input *= 1.1226f;
		if (input < 0.3535f) return Bounce(input);
		else if (input < 0.7408f) return Bounce(input - 0.54719f) + 0.7f;
		else if (input < 0.9644f) return Bounce(input - 0.8526f) + 0.9f;
		else return Bounce(input - 1.0435f) + 0.95f;
	}
}
