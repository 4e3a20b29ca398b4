/// <summary>
/// Shrimps from the fishing net.
/// </summary>
public class Shrimp : FishingNetProduct
{
}
