/// <summary>
/// Windmill card for level 1.
/// </summary>
public class WindmillLevel1Card : BuildingCollectible, CollectibleCommon
{
    public WindmillLevel1Card() : base(1)
    {
    }
}
