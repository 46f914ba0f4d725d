// Stand-in for UnityEngine.Purchasing.IAppleExtensions (Unity IAP, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        bool simulateAskToBuy { get; set; }
        void RestoreTransactions(Action<bool> callback);
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void SetApplicationUsername(string applicationUsername);
        void SetStorePromotionOrder(List<Product> products);
        void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible);
        void ContinuePromotionalPurchases();
    }
}
