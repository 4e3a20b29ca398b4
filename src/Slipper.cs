/// <summary>
/// A pet toy of the common tier.
/// </summary>
public class Slipper : Toy, CollectibleCommon
{
}
