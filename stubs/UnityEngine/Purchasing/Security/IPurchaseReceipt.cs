// Stand-in of Unity IAP's receipt validation: one validated purchase of a receipt (never produced here: validation always refuses).
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
    }
}
