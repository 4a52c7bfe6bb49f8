// Stand-in for Unity IAP's store controller behind IStoreController (library not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store answers unpaid: every purchase the game starts fails as declined. Only a test's
    /// own DeliverPurchase hands a purchase to the listener. Transactions the listener leaves
    /// Pending stay pending until ConfirmPendingPurchase.
    /// </summary>
    public class StoreController : IStoreController
    {
        /// <summary>
        /// Stand-in API: the controller of the last UnityPurchasing.Initialize.
        /// </summary>
        public static StoreController Instance;

        IStoreListener _listener;
        ProductCollection _products;
        List<string> _pending = new List<string>();
        List<string> _completed = new List<string>();
        int _transactions;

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
            if (_pending.Remove(product.definition.id))
                _completed.Add(product.definition.id);
        }

        /// <summary>
        /// Stand-in API for tests: the store delivers a purchase of the product. The receipt is in
        /// Unity IAP's format and carries no store payload, since nothing was paid.
        /// </summary>
        public PurchaseProcessingResult DeliverPurchase(string productId)
        {
            Product product = _products.WithID(productId);
            _transactions++;
            product.receipt = "{\"Store\":\"none\",\"TransactionID\":\"T" + _transactions + "\",\"Payload\":\"\"}";

            PurchaseProcessingResult result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Pending)
                _pending.Add(productId);
            else
                _completed.Add(productId);
            return result;
        }

        /// <summary>
        /// Stand-in API for tests: a delivered purchase of the product awaits ConfirmPendingPurchase.
        /// </summary>
        public bool IsPending(string productId)
        {
            return _pending.Contains(productId);
        }

        /// <summary>
        /// Stand-in API for tests: the product ids of finished transactions, in order.
        /// </summary>
        public List<string> Completed
        {
            get { return _completed; }
        }
    }
}
