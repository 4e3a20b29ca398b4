/// <summary>
/// The unique rod: the widest catch zone and the fastest reeling.
/// </summary>
public class MasterRod : FishingRod, CollectibleUnique, CollectibleItem {

    public MasterRod() {}

    protected override float baseCatchability { get { return 0.4f; } }

    protected override float baseCatchabilitySpeed { get { return 0.35f; } }

    protected override int baseUpgradePrice { get { return 1000; } }
}
