using SmartLocalization;

/// <summary>
/// A collectible toy that a pet can play with once enough cards are collected. Play time and fun
/// points come from the Products sheet.
/// </summary>
public abstract class Toy : CollectibleProduct
{
    public const string PLAY_TIME = "PLAY_TIME";

    /// <summary>
    /// Seconds a pet plays with the toy; 0 when the sheet gives none.
    /// </summary>
    public float GetPlayTime()
    {
        if (GameController.parameters.HasParam("Products", GetType().Name, PLAY_TIME))
        {
            return GetParameter<float>(GetType(), PLAY_TIME);
        }
        return 0f;
    }

    /// <summary>
    /// Fun points for a full play; the sheet value wins over the tier default.
    /// </summary>
    public override float GetPoints()
    {
        if (GameController.parameters.HasParam("Products", GetType().Name, Params.POINTS))
        {
            return GetParameter<float>(GetType(), Params.POINTS);
        }
        return base.GetPoints();
    }

    public string GetPrefabName()
    {
        return "Prefabs/Toys/" + GetType().Name;
    }

    public override string GetRoleDescription()
    {
        return "UI.UnlocksToy".Localize();
    }
}
