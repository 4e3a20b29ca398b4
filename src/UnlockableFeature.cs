/// <summary>
/// A farm feature that opens at a farm level (the cinema, the tractor).
/// </summary>
public interface UnlockableFeature
{
	bool IsUnlocked();

	int GetFarmMinLevel();
}
