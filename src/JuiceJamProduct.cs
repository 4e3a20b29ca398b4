using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Group of the produts, that hold a color of the juice dropped into them.
/// </summary>
public interface JuiceJamProduct
{
    /// <summary>
    /// Reports the color of the juice dropped into this product.
    /// </summary>
    Color GetJuiceColor();
}
