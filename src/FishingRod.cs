using UnityEngine;

/// <summary>
/// A fishing rod card. Collecting its copies unlocks the rod; each level bought afterwards widens
/// the catch zone, speeds up reeling and draws heavier fish. Levels are kept by FishingRegistry.
/// </summary>
public abstract class FishingRod : CollectibleProduct {

    /// <summary>
    /// Highest level; levels run from 0 and are shown one higher.
    /// </summary>
    public const int MAX_LEVEL = 4;

    /// <summary>
    /// Width of the catch zone at level 0, as a share of the tension bar.
    /// </summary>
    protected abstract float baseCatchability { get; }

    /// <summary>
    /// Catch progress per second at level 0 while the fish is held in the middle of the zone.
    /// </summary>
    protected abstract float baseCatchabilitySpeed { get; }

    /// <summary>
    /// Coins for the first upgrade; each further level costs that much more.
    /// </summary>
    protected abstract int baseUpgradePrice { get; }

    public int level {
        get { return FishingRegistry.instance.GetFishingRodLevel(GetType()); }
    }

    /// <summary>
    /// Catch zone width, e.g. 0.3 at level 0 growing by 0.04 a level. Kept below 0.9 so the zone
    /// never covers the whole bar.
    /// </summary>
    public float GetCatchability() {
        return Mathf.Min(0.9f, baseCatchability + level * 0.04f);
    }

    public float GetCatchabilitySpeed() {
        return baseCatchabilitySpeed * (1 + level * 0.1f);
    }

    /// <summary>
    /// 0..1: how strongly the rod pulls caught masses toward the species' maximum.
    /// </summary>
    public float GetMassBonus() {
        return (float)level / MAX_LEVEL;
    }

    public int GetMaxLevel() {
        return MAX_LEVEL;
    }

    /// <summary>
    /// An unlocked rod below its top level can be upgraded.
    /// </summary>
    public bool CanUpgrade() {
        return IsUnlocked() && level < GetMaxLevel();
    }

    public ProductCount GetUpgradePrice() {
        return new ProductCount(typeof(Coins), baseUpgradePrice * (level + 1));
    }

    /// <summary>
    /// Pays the upgrade price and raises the level; false when not possible or not affordable.
    /// </summary>
    public bool Upgrade() {
        if (!CanUpgrade() || !GetUpgradePrice().Spend()) {
            return false;
        }
        return FishingRegistry.instance.UpgradeFishingRod(GetType());
    }

    public override string GetName() {
        return Product.GetName(GetType());
    }

    public override string GetDescription() {
        return Utils.GetLocalized("FishingRodCollectible.Description", level + 1);
    }

    public override string GetRoleDescription() {
        return Utils.GetLocalized("Rod." + GetType().Name + ".Role");
    }
}
