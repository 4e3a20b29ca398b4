using UnityEngine;

/// <summary>
/// List of different currencies that exist in the store.
/// </summary>
public enum Currency
{
    /// <summary>
    /// Coins is zero, so it is the default for unset fields.
    /// </summary>
    Coins,
    Gems,
    Clovers
}
