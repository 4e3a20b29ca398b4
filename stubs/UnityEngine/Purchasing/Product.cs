// Stand-in of Unity IAP (billing): a product of the store with its definition, store metadata and, once bought, its transaction and receipt.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; internal set; }

        /// <summary>The store's id of the last purchase; null when the product was never bought.</summary>
        public string transactionID { get; internal set; }

        /// <summary>The store's receipt of the last purchase; null when there is none.</summary>
        public string receipt { get; internal set; }

        public bool hasReceipt {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }
}
