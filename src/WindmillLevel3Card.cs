/// <summary>
/// Windmill card for level 3.
/// </summary>
public class WindmillLevel3Card : BuildingCollectible, CollectibleUnique
{
    public WindmillLevel3Card() : base(3)
    {
    }
}
