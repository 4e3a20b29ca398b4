/// <summary>
/// Bakery card for level 3.
/// </summary>
public class BakeryLevel3Card : BuildingCollectible, CollectibleUnique
{
    public BakeryLevel3Card() : base(3)
    {
    }
}
