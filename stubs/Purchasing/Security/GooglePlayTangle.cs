// Stand-in for Unity IAP's generated UnityEngine.Purchasing.Security.GooglePlayTangle (library not available here).
namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Holds no key data.
    /// </summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
