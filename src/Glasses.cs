/*
 * Abstract base for glasses-kind wearables: reports the Glasses kind and gives localized
 * description and role texts looked up by fixed keys.
 */
using SmartLocalization;

public abstract class Glasses : Wearable
{
    public static readonly string KIND = "Glasses";

    protected Glasses() {
    }

    override public string GetKind() {
        return Glasses.KIND;
    }

    public override string GetDescription() {
        return "Glasses.Description".Localize();
    }
    
    public override string GetRoleDescription()
    {
        return "UI.UnlocksGlasses".Localize();
    }
}
