/// <summary>
/// Bakery card for level 1.
/// </summary>
public class BakeryLevel1Card : BuildingCollectible, CollectibleCommon
{
    public BakeryLevel1Card() : base(1)
    {
    }
}
