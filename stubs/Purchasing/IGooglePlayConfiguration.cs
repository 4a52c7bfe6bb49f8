// Stand-in for Unity IAP's UnityEngine.Purchasing.IGooglePlayConfiguration (library not available here).
namespace UnityEngine.Purchasing
{
    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }
}
