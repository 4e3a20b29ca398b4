/*
 * Base for crops grown on a Field, which it reports as their production origin.
 */
using UnityEngine;
using System;

public class FieldProduct : SiloProduct, Producable
{
    public override Type GetProductOrigin()
    {
        return typeof(Field);
    }
}
