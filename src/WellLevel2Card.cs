/// <summary>
/// Well card for level 2.
/// </summary>
public class WellLevel2Card : BuildingCollectible, CollectibleRare
{
    public WellLevel2Card() : base(2)
    {
    }
}
