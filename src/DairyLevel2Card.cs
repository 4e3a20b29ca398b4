/// <summary>
/// Dairy card for level 2.
/// </summary>
public class DairyLevel2Card : BuildingCollectible, CollectibleRare
{
    public DairyLevel2Card() : base(2)
    {
    }
}
