/// <summary>
/// GoatYard card for level 3.
/// </summary>
public class GoatYardLevel3Card : BuildingCollectible, CollectibleUnique
{
    public GoatYardLevel3Card() : base(3)
    {
    }
}
