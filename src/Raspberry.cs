/*
 * A fruit product that is food and never a drink, with RaspberryBush as its origin.
 */
using UnityEngine;
using System;

public class Raspberry : Fruit, Food, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(RaspberryBush);
    }

    public bool IsDrink()
    {
        return false;
    }
}
