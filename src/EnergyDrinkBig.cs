/// <summary>
/// A pet shop product that is energizer, food and pet consumable, and counts as a drink.
/// </summary>
public class EnergyDrinkBig : PetShopProduct, Energizer, Food, PetConsumable
{
    public bool IsDrink()
    {
        return true;
    }
}
