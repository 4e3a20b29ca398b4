/// <summary>
/// A barn product that is medicine, food and pet consumable, and counts as a drink.
/// </summary>
public class HoneySirup : BarnProduct, Medicine, Food, PetConsumable
{
    public bool IsDrink()
    {
        return true;
    }
}
