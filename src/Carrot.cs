/*
 * A field crop that is an essential product and food, never a drink.
 */
using UnityEngine;

public class Carrot : FieldProduct, Food, EssentialProduct
{
    public bool IsDrink()
    {
        return false;
    }
}
