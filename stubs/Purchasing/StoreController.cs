// Stand-in for Unity IAP's store controller behind IStoreController (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store answers unpaid: every purchase the game starts fails as declined, so no
    /// purchase reaches the listener and none is ever pending.
    /// </summary>
    public class StoreController : IStoreController
    {
        IStoreListener _listener;
        ProductCollection _products;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            _products = products;
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("Trying to purchase null Product");
                return;
            }
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = _products.WithID(productId);
            if (product == null)
                Debug.Log("Unable to purchase unknown product with id: " + productId);
            InitiatePurchase(product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
        }
    }
}
