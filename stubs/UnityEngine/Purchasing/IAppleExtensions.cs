// Stand-in of Unity IAP (billing): the Apple store's extension (restoring earlier purchases).
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
