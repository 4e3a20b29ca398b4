/// <summary>
/// Unique tier of a collectible.
/// </summary>
public interface CollectibleUnique : CollectibleItem
{
}
