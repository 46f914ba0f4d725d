// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP, not available here): the products to ask
// the store for and the per-store configurations.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly HashSet<ProductDefinition> m_Products = new HashSet<ProductDefinition>();
        private readonly StandInStoreConfiguration m_Configuration = new StandInStoreConfiguration();

        private ConfigurationBuilder(IPurchasingModule module)
        {
            this.module = module;
        }

        public HashSet<ProductDefinition> products
        {
            get { return m_Products; }
        }

        internal IPurchasingModule module { get; private set; }

        internal StandInStoreConfiguration configuration
        {
            get { return m_Configuration; }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Only the first module is kept and the rest are ignored, unlike Unity IAP, which
            // builds the configuration from every module given.
            return new ConfigurationBuilder(first);
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return m_Configuration is T ? (T)(object)m_Configuration : default(T);
        }

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            if (products != null)
            {
                foreach (ProductDefinition product in products)
                {
                    m_Products.Add(product);
                }
            }
            return this;
        }
    }
}
