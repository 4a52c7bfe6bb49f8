// Stand-in for Unity IAP's Google Play store configuration behind IGooglePlayConfiguration (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Nothing here checks a signature, so the key the game passes is not kept.
    /// </summary>
    internal class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        public void SetPublicKey(string key)
        {
        }
    }
}
