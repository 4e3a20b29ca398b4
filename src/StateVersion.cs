/// <summary>
/// Save-state versions at which saved fields were added; readers check them before reading.
/// </summary>
public static class StateVersion
{
	/// <summary>
	/// Ad buildings save their last ad date and the ads watched in the session.
	/// </summary>
	public const int MultipleAdLocations = 1140;

	/// <summary>
	/// Ad buildings save their chest clusters.
	/// </summary>
	public const int ChestClusters = 1262;
}
