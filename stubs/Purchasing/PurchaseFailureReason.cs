// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseFailureReason (library not available here).
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
