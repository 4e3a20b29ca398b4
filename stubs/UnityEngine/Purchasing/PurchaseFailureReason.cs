// Stand-in of Unity IAP (billing): why a purchase did not go through.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        /// <summary>The store cannot take payments (the case on this device).</summary>
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        /// <summary>The receipt did not pass validation.</summary>
        SignatureInvalid
    }
}
