// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseEventArgs (library not available here).
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }
}
