/*
 * Declares Eel as a Fish carrying the FishRare, CollectibleRare and CollectibleItem markers.
 */
using UnityEngine;

public class Eel : Fish, FishRare, CollectibleRare, CollectibleItem {

    public Eel() {}
}
