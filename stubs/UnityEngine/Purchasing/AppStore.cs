// Stand-in of Unity IAP (billing): which app store the purchasing module talks to.
namespace UnityEngine.Purchasing
{
    public enum AppStore
    {
        /// <summary>No app store: Unity IAP's fake store.</summary>
        NotSpecified,
        GooglePlay
    }
}
