/// <summary>
/// Fish fillet from the fishing net.
/// </summary>
public class FishFillet : FishingNetProduct
{
}
