// Stand-in of Unity IAP (billing): the standard purchasing module; this device has no app store, so it uses the store-less fake store.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance ?? (_instance = new StandardPurchasingModule());
        }

        /// <summary>No app store is installed here.</summary>
        public AppStore appStore {
            get { return AppStore.NotSpecified; }
        }
    }
}
