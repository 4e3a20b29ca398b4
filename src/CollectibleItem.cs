/// <summary>
/// Anything that counts as a collectible card: cards, wearables, toys and caught fish.
/// </summary>
public interface CollectibleItem
{
}
