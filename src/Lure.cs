using UnityEngine;

/// <summary>
/// Bait thrown with a fishing rod. Its quality points (the QUALITY column of the Products sheet)
/// decide which fish bite: species whose quality is close to the lure's come most often.
/// </summary>
public class Lure : FishingTool {

    public Lure() {}

    public float GetQualityPoints() {
        return GetParameter<float>(GetType(), Params.QUALITY);
    }

    /// <summary>
    /// Something extra that comes up with a caught fish, or null. The plain lure brings nothing.
    /// </summary>
    public virtual ProductCount GetBonusProduct() {
        return null;
    }
}
