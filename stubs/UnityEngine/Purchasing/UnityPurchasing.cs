// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP, not available here): starts the stand-in
// billing store, which answers the listener on a later frame as the store's service would.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInBilling.Initialize(listener, builder);
        }
    }
}
