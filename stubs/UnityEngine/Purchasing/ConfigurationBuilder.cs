// Stand-in of Unity IAP (billing): the list of products the game sells, handed to UnityPurchasing.Initialize.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public StandardPurchasingModule module { get; private set; }

        public IList<ProductDefinition> products {
            get { return _products.AsReadOnly(); }
        }

        /// <summary>Adds a product; an id added again replaces the earlier definition.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }
}
