// Stand-in of Unity IAP's obfuscated store key data (UnityChannelTangle): no key data is kept here.
namespace UnityEngine.Purchasing.Security
{
    public static class UnityChannelTangle
    {
        /// <summary>The key data; empty: the stand-in holds no store keys.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
