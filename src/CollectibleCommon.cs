/// <summary>
/// Common tier of a collectible.
/// </summary>
public interface CollectibleCommon : CollectibleItem
{
}
