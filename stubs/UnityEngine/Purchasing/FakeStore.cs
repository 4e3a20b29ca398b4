// Stand-in of Unity IAP (billing): the store-less "fake store" behind the standard module here; it takes no payment, so purchases fail unless a test has set one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store set up by UnityPurchasing.Initialize. It gives every product the game's own price
    /// (IAPDefinitions.defaultPrices, in dollars; $0.01 for one not listed) and placeholder texts;
    /// unlike Unity IAP's fake store, it never takes a payment: a purchase ends
    /// in OnPurchaseFailed(PurchasingUnavailable), except the one a test has set with
    /// UnityPurchasing.TestSetPurchased.
    /// </summary>
    internal class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;
        private readonly HashSet<Product> _pending = new HashSet<Product>();

        public FakeStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            _products = new ProductCollection(definitions
                .Select(d => new Product(d, new ProductMetadata("$" + Price(d.id).ToString("0.00", CultureInfo.InvariantCulture), d.id, string.Empty, "USD", Price(d.id))))
                .ToArray());
        }

        /// <summary>The game's price of the product, read from its IAPDefinitions.defaultPrices.</summary>
        private static decimal Price(string id)
        {
            var prices = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("IAPDefinitions")).FirstOrDefault(t => t != null)
                ?.GetField("defaultPrices")?.GetValue(null) as IDictionary<string, float>;
            return prices != null && prices.TryGetValue(id, out float price) ? (decimal)price : 0.01m;
        }

        public ProductCollection products {
            get { return _products; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || _products.WithID(product.definition.id) != product || !product.availableToPurchase) {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (_pending.Contains(product)) {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!UnityPurchasing.TakeTestPurchase(product.definition.id)) {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            // A test's purchase: it has a transaction but no receipt (no store signed it).
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = null;
            if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) {
                _pending.Add(product);
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {
            _pending.Remove(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>
        /// Nothing was ever paid in this store, so there is nothing to restore; the restore itself
        /// succeeds.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
