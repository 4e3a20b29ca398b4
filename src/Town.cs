/// <summary>
/// The town buildings that other objects need to reach.
/// </summary>
public static class Town
{
	public static Cinema cinema;
}
