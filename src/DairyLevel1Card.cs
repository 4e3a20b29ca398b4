/// <summary>
/// Dairy card for level 1.
/// </summary>
public class DairyLevel1Card : BuildingCollectible, CollectibleCommon
{
    public DairyLevel1Card() : base(1)
    {
    }
}
