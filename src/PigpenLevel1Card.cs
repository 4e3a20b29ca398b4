/// <summary>
/// Pigpen card for level 1.
/// </summary>
public class PigpenLevel1Card : BuildingCollectible, CollectibleCommon
{
    public PigpenLevel1Card() : base(1)
    {
    }
}
