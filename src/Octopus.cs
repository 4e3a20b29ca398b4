using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Octopus : Fish, FishUnique, CollectibleUnique, CollectibleItem {

    public Octopus() {}
}
