// Stand-in for UnityEngine.Purchasing.ProductCollection (Unity IAP, not available here): the store controller's
// products, always the same instances.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> m_Products = new List<Product>();
        private readonly HashSet<Product> m_Set = new HashSet<Product>();

        internal ProductCollection()
        {
        }

        public IList<Product> all
        {
            // A read-only view of the list that follows later additions, where Unity IAP returns
            // an array of the products.
            get { return m_Products.AsReadOnly(); }
        }

        public HashSet<Product> set
        {
            get { return m_Set; }
        }

        public Product WithID(string id)
        {
            return m_Products.Find(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return m_Products.Find(p => p.definition.storeSpecificId == id);
        }

        internal void Add(Product product)
        {
            if (m_Set.Add(product))
            {
                m_Products.Add(product);
            }
        }
    }
}
