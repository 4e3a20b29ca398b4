/// <summary>
/// Cowshed card for level 3.
/// </summary>
public class CowshedLevel3Card : BuildingCollectible, CollectibleUnique
{
    public CowshedLevel3Card() : base(3)
    {
    }
}
