/// <summary>
/// GoatYard card for level 2.
/// </summary>
public class GoatYardLevel2Card : BuildingCollectible, CollectibleRare
{
    public GoatYardLevel2Card() : base(2)
    {
    }
}
