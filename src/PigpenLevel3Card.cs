/// <summary>
/// Pigpen card for level 3.
/// </summary>
public class PigpenLevel3Card : BuildingCollectible, CollectibleUnique
{
    public PigpenLevel3Card() : base(3)
    {
    }
}
