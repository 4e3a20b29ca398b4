/*
 * Sets a toy sound's range to the TOY_SOUND_RANGE value.
 */
using UnityEngine;

public class ToySound : AnimalAwareSound 
{
    public override float GetRange()
    {
        return Values.TOY_SOUND_RANGE;
    }
}
