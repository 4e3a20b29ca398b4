/// <summary>
/// Beehive card for level 1.
/// </summary>
public class BeehiveLevel1Card : BuildingCollectible, CollectibleCommon
{
    public BeehiveLevel1Card() : base(1)
    {
    }
}
