/// <summary>
/// Marks the basic field crops. Orders ask for them in the seed quantity range, and their
/// description shows the growing time.
/// </summary>
public interface EssentialProduct
{
}
