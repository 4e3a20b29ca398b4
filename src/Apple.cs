/*
 * A fruit product that is food and never a drink, with AppleTree as its origin.
 */
using UnityEngine;
using System;

public class Apple : Fruit, Food, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(AppleTree);
    }

    public bool IsDrink()
    {
        return false;
    }
}
