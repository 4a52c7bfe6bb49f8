// Stand-in for Unity IAP's UnityEngine.Purchasing.ConfigurationBuilder (library not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Collects the products to offer; UnityPurchasing.Initialize reads them.
    /// </summary>
    public class ConfigurationBuilder
    {
        StandardPurchasingModule _module;
        internal List<ProductDefinition> Products = new List<ProductDefinition>();

        ConfigurationBuilder(StandardPurchasingModule module)
        {
            _module = module;
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public T Configure<T>()
        {
            return (T)(object)_module.GooglePlay;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
