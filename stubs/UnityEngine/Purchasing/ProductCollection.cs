// Stand-in of Unity IAP (billing): the products the store knows, looked up by id.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();
        private readonly Product[] _all;

        internal ProductCollection(Product[] products)
        {
            _all = products;
            foreach (var product in products) {
                _byId[product.definition.id] = product;
            }
        }

        public Product[] all {
            get { return _all; }
        }

        /// <summary>The product with this id, or null when the store has none.</summary>
        public Product WithID(string id)
        {
            Product product;
            return id != null && _byId.TryGetValue(id, out product) ? product : null;
        }
    }
}
