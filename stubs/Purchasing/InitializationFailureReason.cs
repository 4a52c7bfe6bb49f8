// Stand-in for Unity IAP's UnityEngine.Purchasing.InitializationFailureReason (library not available here).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
    }
}
