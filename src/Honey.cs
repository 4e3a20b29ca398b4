using System;

/// <summary>
/// Bees make honey from nectar. The beehive also names it as its feed, so it is a food.
/// </summary>
public class Honey : AnimalProduct, Food
{
    public override Type GetProductOrigin()
    {
        return typeof(Bee);
    }

    public bool IsDrink()
    {
        return false;
    }
}
