/*
 * A pet shop product that is medicine, food and pet consumable, and not a drink.
 */
using UnityEngine;

public class HealthPill : PetShopProduct, Medicine, Food, PetConsumable
{
    public bool IsDrink()
    {
        return false;
    }
}
