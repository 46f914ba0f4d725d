// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule (Unity IAP, not available here): names the store
// that the stand-in billing plays.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private StandardPurchasingModule(AppStore store)
        {
            appStore = store;
        }

        public AppStore appStore { get; private set; }

        public static StandardPurchasingModule Instance()
        {
            return Instance(AppStore.GooglePlay);
        }

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            return new StandardPurchasingModule(androidStore);
        }
    }
}
