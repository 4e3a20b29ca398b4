using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Pike : Fish, FishRare, CollectibleRare, CollectibleItem {

    public Pike() {}
}
