/*
 * Declares Bream as a Fish carrying the FishCommon, CollectibleCommon and CollectibleItem markers.
 */
using UnityEngine;

public class Bream : Fish, FishCommon, CollectibleCommon, CollectibleItem {

    public Bream() {}
}
