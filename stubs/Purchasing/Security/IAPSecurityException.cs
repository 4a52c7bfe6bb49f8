// Stand-in for Unity IAP's UnityEngine.Purchasing.Security.IAPSecurityException (library not available here).
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
