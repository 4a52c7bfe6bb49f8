// Stand-in for Unity IAP's Google Play store configuration behind IGooglePlayConfiguration (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Keeps the key the game passes; nothing here checks a signature with it.
    /// </summary>
    internal class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        string _publicKey;

        public void SetPublicKey(string key)
        {
            _publicKey = key;
        }
    }
}
