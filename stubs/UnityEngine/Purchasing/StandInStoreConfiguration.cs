// Stand-in for the per-store configurations of Unity IAP (not available here): one object answers every
// IStoreConfiguration the game asks ConfigurationBuilder.Configure for, and keeps what it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class StandInStoreConfiguration : IGooglePlayConfiguration, IAppleConfiguration, IAmazonConfiguration
    {
        internal string m_PublicKey;
        internal Action<Product> m_PromotionalPurchaseInterceptor;

        // The stand-in store has no app receipt: nothing was bought through an Apple account.
        public string appReceipt
        {
            get { return null; }
        }

        public void SetPublicKey(string key)
        {
            m_PublicKey = key;
        }

        public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
        {
            m_PromotionalPurchaseInterceptor = callback;
        }

        public void WriteSandboxJSON(HashSet<ProductDefinition> products)
        {
        }
    }
}
