using System;

/// <summary>
/// Chickens lay eggs.
/// </summary>
public class Egg : AnimalProduct
{
    public override Type GetProductOrigin()
    {
        return typeof(Chicken);
    }
}
