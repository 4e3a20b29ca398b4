/*
 * Listener that receives a water impact sound typed to this interface.
 */
using UnityEngine;

public interface WaterImpactListener
{
    void OnImpactSound(Sound<WaterImpactListener> sound);
}
