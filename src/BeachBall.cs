/// <summary>
/// A pet toy of the rare tier.
/// </summary>
public class BeachBall : Toy, CollectibleRare
{
}
