/// <summary>
/// A pet toy of the rare tier.
/// </summary>
public class FootBall : Toy, CollectibleRare
{
}
