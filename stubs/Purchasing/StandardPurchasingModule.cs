// Stand-in for Unity IAP's UnityEngine.Purchasing.StandardPurchasingModule (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store module: holds the store configurations the builder hands out.
    /// </summary>
    public class StandardPurchasingModule
    {
        static StandardPurchasingModule _instance;

        internal GooglePlayConfiguration GooglePlay = new GooglePlayConfiguration();

        public static StandardPurchasingModule Instance()
        {
            if (_instance == null)
                _instance = new StandardPurchasingModule();
            return _instance;
        }
    }
}
