/// <summary>
/// Grill card for level 2.
/// </summary>
public class GrillLevel2Card : BuildingCollectible, CollectibleRare
{
    public GrillLevel2Card() : base(2)
    {
    }
}
