/*
 * A fruit product with CacaoTree as its origin, not marked as food.
 */
using System;
using UnityEngine;

public class CacaoBean : Fruit, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(CacaoTree);
    }
}
