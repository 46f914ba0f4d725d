using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// A product that is bought once and stays owned (a pack).
    /// </summary>
    public class NonConsumableStoreProduct : StoreProduct
    {
        public NonConsumableStoreProduct(Product product) : base(product)
        {
        }

        public NonConsumableStoreProduct(StoreProductConfiguration config) : base(config)
        {
        }

        public override eType Type
        {
            get { return eType.NonConsumable; }
        }
    }
}
