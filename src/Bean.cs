/*
 * A field crop marked as an essential product, adding no members of its own.
 */
using UnityEngine;

public class Bean : FieldProduct, EssentialProduct
{

}
