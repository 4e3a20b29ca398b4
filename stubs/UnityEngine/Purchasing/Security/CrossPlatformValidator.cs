// Stand-in of Unity IAP's receipt validator: holds no key data, so it validates nothing and refuses every receipt.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly string _appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
        {
            _appBundleId = appBundleId;
        }

        /// <summary>
        /// Always throws: the stand-in has no store keys (the tangle data is empty) and checks no
        /// signature, so no receipt can be shown to be genuine.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt)) {
                throw new IAPSecurityException("The purchase has no receipt to validate.");
            }
            throw new IAPSecurityException("No store key is available to validate the receipt for " + _appBundleId + ".");
        }
    }
}
