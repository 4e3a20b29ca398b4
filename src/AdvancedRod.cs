/// <summary>
/// The rare rod: a fair catch zone and speed.
/// </summary>
public class AdvancedRod : FishingRod, CollectibleRare, CollectibleItem {

    public AdvancedRod() {}

    protected override float baseCatchability { get { return 0.3f; } }

    protected override float baseCatchabilitySpeed { get { return 0.25f; } }

    protected override int baseUpgradePrice { get { return 500; } }
}
