/*
 * Declares Clam as a Fish carrying the FishUnique, CollectibleUnique and CollectibleItem markers.
 */
using UnityEngine;

public class Clam : Fish, FishUnique, CollectibleUnique, CollectibleItem {

    public Clam() {}
}
