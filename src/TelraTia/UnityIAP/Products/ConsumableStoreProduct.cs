using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// A product that can be bought again and again (each purchase adds to its purchase count).
    /// </summary>
    public class ConsumableStoreProduct : StoreProduct
    {
        public ConsumableStoreProduct(Product product) : base(product)
        {
        }

        public ConsumableStoreProduct(StoreProductConfiguration config) : base(config)
        {
        }

        public override eType Type
        {
            get { return eType.Consumable; }
        }
    }
}
