/*
 * A barn product that is medicine, food and pet consumable and a drink, made at SugarMill.
 */
using System;
using UnityEngine;

public class Sirup : BarnProduct, Medicine, Food, PetConsumable
{
    public override Type GetProductOrigin()
    {
        return typeof(SugarMill);
    }

    public bool IsDrink()
    {
        return true;
    }
}
