// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseProcessingResult (library not available here).
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
