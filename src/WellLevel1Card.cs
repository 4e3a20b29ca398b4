/// <summary>
/// Well card for level 1.
/// </summary>
public class WellLevel1Card : BuildingCollectible, CollectibleCommon
{
    public WellLevel1Card() : base(1)
    {
    }
}
