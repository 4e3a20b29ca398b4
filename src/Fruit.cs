/*
 * Silo product base for fruit, which sets the Fruit description branch in Product.
 */
using UnityEngine;

public class Fruit : SiloProduct
{
}
