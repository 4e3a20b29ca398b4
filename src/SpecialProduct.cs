/// <summary>
/// Goods that are not kept in a storage and have no upper limit, such as the currencies and
/// experience.
/// </summary>
public abstract class SpecialProduct : Product
{
}
