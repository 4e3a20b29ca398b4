/*
 * Abstract base for headwear wearables: reports the Hat kind and gives localized description and
 * role texts from fixed keys.
 */
using SmartLocalization;

public abstract class Hat : Wearable
{
    public static readonly string KIND = "Hat";

    protected Hat() {
    }

    public override string GetDescription() {
        return "Hat.Description".Localize();
    }

    public override string GetRoleDescription()
    {
        return "UI.UnlocksHat".Localize();
    }
    override public string GetKind() {
        return Hat.KIND;
    }
}
