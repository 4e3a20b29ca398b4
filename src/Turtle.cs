using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Turtle : Fish, FishUnique, CollectibleUnique, CollectibleItem {

    public Turtle() {}
}
