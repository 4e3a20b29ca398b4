/// <summary>
/// Cowshed card for level 2.
/// </summary>
public class CowshedLevel2Card : BuildingCollectible, CollectibleRare
{
    public CowshedLevel2Card() : base(2)
    {
    }
}
