/// <summary>
/// SheepPasture card for level 2.
/// </summary>
public class SheepPastureLevel2Card : BuildingCollectible, CollectibleRare
{
    public SheepPastureLevel2Card() : base(2)
    {
    }
}
