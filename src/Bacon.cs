using System;

/// <summary>
/// Pigs give bacon.
/// </summary>
public class Bacon : AnimalProduct
{
    public override Type GetProductOrigin()
    {
        return typeof(Pig);
    }
}
