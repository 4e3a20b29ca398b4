// Stand-in of Unity IAP (billing): whether the game has delivered a purchase (Complete) or will confirm it later (Pending).
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
