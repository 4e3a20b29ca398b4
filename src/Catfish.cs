/*
 * Declares Catfish as a Fish carrying the FishRare, CollectibleRare and CollectibleItem markers.
 */
using UnityEngine;

public class Catfish : Fish, FishRare, CollectibleRare, CollectibleItem {

    public Catfish() {}
}
