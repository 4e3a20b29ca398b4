/// <summary>
/// GoatYard card for level 1.
/// </summary>
public class GoatYardLevel1Card : BuildingCollectible, CollectibleCommon
{
    public GoatYardLevel1Card() : base(1)
    {
    }
}
