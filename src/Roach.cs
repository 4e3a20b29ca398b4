using UnityEngine;

/// <summary>
/// The parameterless constructor lets Fish.CreateInstance build it via Activator.
/// </summary>
public class Roach : Fish, FishCommon, CollectibleCommon, CollectibleItem {

    public Roach() {}
}
