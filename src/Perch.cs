using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Perch : Fish, FishCommon, CollectibleCommon, CollectibleItem {

    public Perch() {}
}
