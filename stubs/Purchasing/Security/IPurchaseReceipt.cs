// Stand-in for Unity IAP's UnityEngine.Purchasing.Security.IPurchaseReceipt (library not available here).
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        System.DateTime purchaseDate { get; }
        string transactionID { get; }
    }
}
