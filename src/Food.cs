using UnityEngine;

/// <summary>
/// Some foods are your drink.
/// </summary>
public interface Food
{
    /// <summary>
    /// Lets drinks share the food contract instead of needing a separate interface.
    /// </summary>
    bool IsDrink();
}
