/// <summary>
/// Henhouse card for level 2.
/// </summary>
public class HenhouseLevel2Card : BuildingCollectible, CollectibleRare
{
    public HenhouseLevel2Card() : base(2)
    {
    }
}
