using System;

/// <summary>
/// Sheep give wool.
/// </summary>
public class Wool : AnimalProduct
{
    public override Type GetProductOrigin()
    {
        return typeof(Sheep);
    }
}
