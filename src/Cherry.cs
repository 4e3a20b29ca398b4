/*
 * A fruit product that is food and never a drink, with CherryTree as its origin.
 */
using System;
using UnityEngine;

public class Cherry : Fruit, Food, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(CherryTree);
    }

    public bool IsDrink()
    {
        return false;
    }
}
