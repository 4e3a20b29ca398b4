/// <summary>
/// Beehive card for level 3.
/// </summary>
public class BeehiveLevel3Card : BuildingCollectible, CollectibleUnique
{
    public BeehiveLevel3Card() : base(3)
    {
    }
}
