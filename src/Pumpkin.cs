/// <summary>
/// A field crop marked as an essential product, adding no members of its own.
/// </summary>
public class Pumpkin : FieldProduct, EssentialProduct
{

}
