/*
 * A fruit product with OliveTree as its origin, not marked as food.
 */
using UnityEngine;
using System;

public class Olive : Fruit, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(OliveTree);
    }
}
