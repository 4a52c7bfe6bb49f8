// Stand-in for Unity IAP's UnityEngine.Purchasing.Security.CrossPlatformValidator (library not available here).
namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Holds no keys, so it can check no receipt and refuses every one.
    /// </summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No store key to validate the receipt with");
        }
    }
}
