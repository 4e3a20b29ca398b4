/// <summary>
/// Dairy card for level 3.
/// </summary>
public class DairyLevel3Card : BuildingCollectible, CollectibleUnique
{
    public DairyLevel3Card() : base(3)
    {
    }
}
