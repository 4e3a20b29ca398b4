/// <summary>
/// Pigpen card for level 2.
/// </summary>
public class PigpenLevel2Card : BuildingCollectible, CollectibleRare
{
    public PigpenLevel2Card() : base(2)
    {
    }
}
