// Stand-in of Unity IAP (billing): how a product can be bought.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>Can be bought again and again (coins, gems).</summary>
        Consumable,
        /// <summary>Bought once and kept.</summary>
        NonConsumable
    }
}
