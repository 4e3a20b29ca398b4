/// <summary>
/// Grill card for level 3.
/// </summary>
public class GrillLevel3Card : BuildingCollectible, CollectibleUnique
{
    public GrillLevel3Card() : base(3)
    {
    }
}
