/// <summary>
/// Windmill card for level 2.
/// </summary>
public class WindmillLevel2Card : BuildingCollectible, CollectibleRare
{
    public WindmillLevel2Card() : base(2)
    {
    }
}
