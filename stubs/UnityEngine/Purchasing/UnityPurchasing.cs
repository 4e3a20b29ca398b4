// Stand-in of Unity IAP (billing): sets up the store for the products of a ConfigurationBuilder; billing answers unpaid (see FakeStore).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static readonly HashSet<string> _testPurchases = new HashSet<string>();

        /// <summary>
        /// Sets up the store with the builder's products and reports it to the listener at once:
        /// OnInitialized with the store, or OnInitializeFailed(NoProductsAvailable) when the builder
        /// has no products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new FakeStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// TESTS ONLY: makes the next InitiatePurchase of this product id go through (ProcessPurchase
        /// with a product that has a transaction id but no receipt) instead of failing. Only tests
        /// call this; the game never does, so outside tests every purchase fails.
        /// </summary>
        public static void TestSetPurchased(string productId)
        {
            lock (_testPurchases) {
                _testPurchases.Add(productId);
            }
        }

        /// <summary>Uses up the test purchase set for this id; false when there is none.</summary>
        internal static bool TakeTestPurchase(string productId)
        {
            lock (_testPurchases) {
                return _testPurchases.Remove(productId);
            }
        }
    }
}
