/// <summary>
/// Cowshed card for level 1.
/// </summary>
public class CowshedLevel1Card : BuildingCollectible, CollectibleCommon
{
    public CowshedLevel1Card() : base(1)
    {
    }
}
