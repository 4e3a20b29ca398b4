using System;

/// <summary>
/// Cows give milk.
/// </summary>
public class Milk : AnimalProduct
{
    public override Type GetProductOrigin()
    {
        return typeof(Cow);
    }
}
