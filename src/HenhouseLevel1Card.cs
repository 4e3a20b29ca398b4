/// <summary>
/// Henhouse card for level 1.
/// </summary>
public class HenhouseLevel1Card : BuildingCollectible, CollectibleCommon
{
    public HenhouseLevel1Card() : base(1)
    {
    }
}
