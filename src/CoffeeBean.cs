/*
 * A fruit product with CoffeeBush as its origin, not marked as food.
 */
using System;
using UnityEngine;

public class CoffeeBean : Fruit, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(CoffeeBush);
    }
}
