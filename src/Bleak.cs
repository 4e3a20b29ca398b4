/*
 * Declares Bleak as a Fish carrying the FishCommon, CollectibleCommon and CollectibleItem markers.
 */
using UnityEngine;

public class Bleak : Fish, FishCommon, CollectibleCommon, CollectibleItem {

    public Bleak() {}
}
