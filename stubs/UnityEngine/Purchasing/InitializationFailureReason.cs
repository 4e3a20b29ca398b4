// Stand-in of Unity IAP (billing): why purchasing could not be set up.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }
}
