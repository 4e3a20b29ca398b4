/// <summary>
/// Bakery card for level 2.
/// </summary>
public class BakeryLevel2Card : BuildingCollectible, CollectibleRare
{
    public BakeryLevel2Card() : base(2)
    {
    }
}
