/*
 * Pet shop items take PetPatronHouse as their origin and are described as a localized pet status
 * followed by their points.
 */
using System;
using SmartLocalization;

public class PetShopProduct : BarnProduct, PetConsumable
{
    public override string GetDescription()
	{
        string type;
        // The first match wins, so an item that is both Medicine and Food, such as HealthPill,
        // shows the Health status.
        if (this is Medicine)
        {
            type = "Health";
        }
        else if (this is Energizer)
        {
            type = "Energy";
        }
        else if (this is Food)
        {
            type = "Fed";
        }
        else
        {
            type = null;
        }
        type = LanguageManager.Instance.GetTextValue("Pet.Status." + type);
        // Produces text such as "<Health text> +10" when GetPoints returns 10.
        return string.Format("{0} +{1}", type, GetPoints());
	}

    public override Type GetProductOrigin()
    {
        return typeof(PetPatronHouse);
    }
}
