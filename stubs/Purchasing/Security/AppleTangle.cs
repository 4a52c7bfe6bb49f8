// Stand-in for Unity IAP's generated UnityEngine.Purchasing.Security.AppleTangle (library not available here).
namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Holds no certificate data.
    /// </summary>
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
