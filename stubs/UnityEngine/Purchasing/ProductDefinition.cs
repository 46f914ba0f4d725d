// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP, not available here): a product's IDs and type;
// two definitions with the same ID are equal.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled = true)
        {
            this.id = id;
            this.storeSpecificId = string.IsNullOrEmpty(storeSpecificId) ? id : storeSpecificId;
            this.type = type;
            this.enabled = enabled;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get; private set; }

        public override bool Equals(object obj)
        {
            ProductDefinition other = obj as ProductDefinition;
            return other != null && other.id == id;
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }
}
