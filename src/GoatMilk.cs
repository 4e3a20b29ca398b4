using System;

/// <summary>
/// Goats give goat milk.
/// </summary>
public class GoatMilk : AnimalProduct
{
    public override Type GetProductOrigin()
    {
        return typeof(Goat);
    }
}
