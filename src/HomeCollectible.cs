/*
 * Defines collectibles that report a kind, and Wearable, the abstract base for glasses, hats and
 * clothes. Wearable names itself through a localization key built from its runtime class and maps
 * its rarity interface to a love parameter.
 */
using SmartLocalization;

public interface HomeCollectible : CollectibleItem {
    string GetKind();
}

public abstract class Wearable : CollectibleProduct, HomeCollectible
{
    abstract public string GetKind();

    protected Wearable() {
        
    }

    public override string GetName()
    {
        // For these namespace-less classes the key is e.g. "Collectible.PirateHat".
        return LanguageManager.Instance.GetTextValue("Collectible." + GetType().ToString());
    }

    public float GetLoveGain()
    {
        // Checked in the order common, rare, unique; the first match wins, and no match gives 0.
        if (this is CollectibleCommon)
        {
            return Params.GetGeneralGameParam<float>("GADGET_COMMON_LOVE");
        }
        else if (this is CollectibleRare)
        {
            return Params.GetGeneralGameParam<float>("GADGET_RARE_LOVE");
        }
        else if (this is CollectibleUnique)
        {
            return Params.GetGeneralGameParam<float>("GADGET_UNIQUE_LOVE");
        }

        return 0;
    }
}
