// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCollection (library not available here).
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products; }
        }

        /// <summary>
        /// Null when no product has that id.
        /// </summary>
        public Product WithID(string id)
        {
            foreach (Product p in _products)
            {
                if (p.definition.id == id)
                    return p;
            }
            return null;
        }
    }
}
