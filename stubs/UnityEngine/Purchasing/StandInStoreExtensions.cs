// Stand-in for the extension provider and the per-store extensions of Unity IAP (not available here): restore finds nothing, there is no
// app receipt to refresh and no Amazon user; promotions are kept and do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class StandInStoreExtensions : IExtensionProvider, IAppleExtensions, IAmazonExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        public bool simulateAskToBuy { get; set; }

        public string amazonUserId
        {
            get { return null; }
        }

        public void NotifyUnableToFulfillUnavailableProduct(string transactionID)
        {
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            StandInBilling.Dispatch(() => { if (callback != null) { callback(true); } });
        }

        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
        {
            StandInBilling.Dispatch(() => { if (errorCallback != null) { errorCallback(); } });
        }

        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }

        public void SetApplicationUsername(string applicationUsername)
        {
        }

        public void SetStorePromotionOrder(List<Product> products)
        {
        }

        public void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible)
        {
        }

        public void ContinuePromotionalPurchases()
        {
        }
    }
}
