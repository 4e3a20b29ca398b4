/// <summary>
/// Rare tier of a collectible.
/// </summary>
public interface CollectibleRare : CollectibleItem
{
}
