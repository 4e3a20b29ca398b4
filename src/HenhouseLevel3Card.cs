/// <summary>
/// Henhouse card for level 3.
/// </summary>
public class HenhouseLevel3Card : BuildingCollectible, CollectibleUnique
{
    public HenhouseLevel3Card() : base(3)
    {
    }
}
