/// <summary>
/// Goods that farm animals give. The description names the animal given by GetProductOrigin.
/// </summary>
public abstract class AnimalProduct : BarnProduct
{
}
