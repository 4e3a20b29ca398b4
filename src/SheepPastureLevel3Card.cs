/// <summary>
/// SheepPasture card for level 3.
/// </summary>
public class SheepPastureLevel3Card : BuildingCollectible, CollectibleUnique
{
    public SheepPastureLevel3Card() : base(3)
    {
    }
}
