// Stand-in for UnityEngine.Purchasing.IAppleConfiguration (Unity IAP, not available here).
using System;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public interface IAppleConfiguration : IStoreConfiguration
    {
        string appReceipt { get; }
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }
}
