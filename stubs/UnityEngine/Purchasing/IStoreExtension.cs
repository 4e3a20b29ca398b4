// Stand-in of Unity IAP (billing): the base of the store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
