// Stand-in for Unity IAP's UnityEngine.Purchasing.IAppleExtensions (library not available here).
namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(System.Action<bool> callback);
    }
}
