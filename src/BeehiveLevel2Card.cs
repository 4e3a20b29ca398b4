/// <summary>
/// Beehive card for level 2.
/// </summary>
public class BeehiveLevel2Card : BuildingCollectible, CollectibleRare
{
    public BeehiveLevel2Card() : base(2)
    {
    }
}
