using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Seahorse : Fish, FishUnique, CollectibleUnique, CollectibleItem {

    public Seahorse() {}
}
