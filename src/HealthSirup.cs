/*
 * A pet shop product that is medicine, food and pet consumable, and counts as a drink.
 */
using UnityEngine;

public class HealthSirup : PetShopProduct, Medicine, Food, PetConsumable
{
    public bool IsDrink()
    {
        return true;
    }
}
