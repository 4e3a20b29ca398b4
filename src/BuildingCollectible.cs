using SmartLocalization;

/// <summary>
/// A building card. The level 1 card stands for the built building; the cards for levels 2 and 3
/// unlock those upgrades once enough copies are collected.
/// </summary>
public abstract class BuildingCollectible : CollectibleProduct
{
    private readonly int _upgradeLevel;

    protected BuildingCollectible(int upgradeLevel)
    {
        _upgradeLevel = upgradeLevel;
    }

    public int GetUpgradeLevel()
    {
        return _upgradeLevel;
    }

    public override string GetRoleDescription()
    {
        return string.Format("BuildingCollectible.Description".Localize(), _upgradeLevel);
    }
}
