// Stand-in of Unity IAP's obfuscated store key data (GooglePlayTangle): no key data is kept here.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        /// <summary>The key data; empty: the stand-in holds no store keys.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
