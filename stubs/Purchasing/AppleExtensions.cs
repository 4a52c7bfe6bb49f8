// Stand-in for Unity IAP's Apple store extension behind IAppleExtensions (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Nothing was ever bought, so a restore finds nothing and reports that it ran.
    /// </summary>
    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(System.Action<bool> callback)
        {
            callback(true);
        }
    }
}
