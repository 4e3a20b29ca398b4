/// <summary>
/// Seafood that the fishing net brings in, sold through orders. Offers use this type for any of
/// them.
/// </summary>
public abstract class FishingNetProduct : FishProduct
{
}
