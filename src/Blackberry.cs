/*
 * A fruit product that is food and never a drink, with BlackberryBush as its origin.
 */
using UnityEngine;
using System;

public class Blackberry : Fruit, Food, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(BlackberryBush);
    }

    public bool IsDrink()
    {
        return false;
    }
}
