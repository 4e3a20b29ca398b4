/*
 * A field crop marked as an essential product; it is also RandomizeProduct's fallback.
 */
using UnityEngine;

public class Wheat : FieldProduct, EssentialProduct
{

}
