// Stand-in of Unity IAP (billing): a product as the game declares it (id and type).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        /// <summary>The id in the app store; the same as id unless the game maps it.</summary>
        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }
}
