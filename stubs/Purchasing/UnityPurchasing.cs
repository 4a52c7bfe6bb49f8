// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing (library not available here).
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Lists the configured products and hands the listener its controller at once. No store is
        /// reached, so the metadata carries the product id as title and description and no price.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = new Product[builder.Products.Count];
            for (int i = 0; i < products.Length; i++)
            {
                ProductDefinition d = builder.Products[i];
                products[i] = new Product(d, new ProductMetadata(string.Empty, d.id, d.id));
            }

            StoreController controller = new StoreController(listener, new ProductCollection(products));
            listener.OnInitialized(controller, new StoreExtensions());
        }
    }
}
