/// <summary>
/// Well card for level 3.
/// </summary>
public class WellLevel3Card : BuildingCollectible, CollectibleUnique
{
    public WellLevel3Card() : base(3)
    {
    }
}
