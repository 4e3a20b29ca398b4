/// <summary>
/// A pet toy of the unique tier.
/// </summary>
public class Mascot : Toy, CollectibleUnique
{
}
