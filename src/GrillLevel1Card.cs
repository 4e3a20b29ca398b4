/// <summary>
/// Grill card for level 1.
/// </summary>
public class GrillLevel1Card : BuildingCollectible, CollectibleCommon
{
    public GrillLevel1Card() : base(1)
    {
    }
}
