/// <summary>
/// SheepPasture card for level 1.
/// </summary>
public class SheepPastureLevel1Card : BuildingCollectible, CollectibleCommon
{
    public SheepPastureLevel1Card() : base(1)
    {
    }
}
