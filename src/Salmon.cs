using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Salmon : Fish, FishRare, CollectibleRare, CollectibleItem {

    public Salmon() {}
}
