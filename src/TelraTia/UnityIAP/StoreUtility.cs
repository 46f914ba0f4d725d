/*
 * Static queries and bulk updates over the product list of Store.Instance, which is read afresh on
 * every call. Store.Purchase and Store.RestorePurchases use ProductsPurchased to record a count
 * before a transaction.
 */
using TelraTia.UnityIAP.Products;
using System.Collections.Generic;
using TelraTia.UnityIAP.Debugging;

namespace TelraTia.UnityIAP
{
	public static class StoreUtility
	{
		/// <summary>
		/// ORs the state of every product without stopping early; an empty list gives false.
		/// </summary>
		public static bool IsAnyProductPurchased()
		{
			bool result = false;
			IList<StoreProduct> products = Store.Instance.Products;
			if (products != null)
			{
				for (int i = 0; i < products.Count; i++)
				{
					StoreProduct product = products[i];
					if (product != null) { result |= IsProductPurchased(product); }
				}
			}
			return result;
		}

        public static void RefreshAllProducts()
        {
            IList<StoreProduct> products = Store.Instance.Products;
            if (products != null)
            {
                for (int i = 0; i < products.Count; i++)
                {
                    // Copies each product's current Receipt into PreviousReceipt, overwriting the
                    // earlier value.
                    products[i].PreviousReceipt = products[i].Receipt;
                }
            }
        }

        /// <summary>
        /// True when at least one non-null product is not purchased; e.g. 3 products with 2
        /// purchased gives true, and an empty list gives false.
        /// </summary>
        public static bool IsAnyProductLocked()
		{
			bool result = false;
			IList<StoreProduct> products = Store.Instance.Products;
			if (products != null)
			{
				for (int i = 0; i < products.Count; i++)
				{
					StoreProduct product = products[i];
					if (product != null) { result |= !IsProductPurchased(product); }
				}
			}
			return result;
		}

        /// <summary>
        /// A null product counts as not purchased.
        /// </summary>
        public static bool IsProductPurchased(StoreProduct product)
        {
            bool result = false;
            if (product != null) { result = product.IsPurchased; }
            return result;
        }

        public static bool IsProductPurchased(string productID)
		{
			StoreProduct product = Store.Instance.GetProduct(productID);
			return IsProductPurchased(product);
		}

		public static void LockAllProducts()
		{
			Log.Warning("LockAllProducts() is unavailable in a PRODUCTION_BUILD context.");
		}

		/// <summary>
		/// E.g. 5 products with 2 purchased returns 2; null entries are not counted.
		/// </summary>
		public static int ProductsPurchased()
		{
			int result = 0;
			IList<StoreProduct> products = Store.Instance.Products;
			if (products != null)
			{
				for (int i = 0; i < products.Count; i++)
				{
					StoreProduct product = products[i];
					if ((product != null && IsProductPurchased(product)))
					{
						result++;
					}
				}
			}
			return result;
		}

        public static void PurchaseAllProducts()
		{
			Log.Warning("PurchaseAllProducts() is unavailable in a PRODUCTION_BUILD context.");
		}

		public static bool UnlocksMultiplePacks(StoreProduct product)
		{
			bool result = false;
			if (product != null)
			{
				ICollection<StoreProduct> childProducts = product.ChildProducts;
				// True only when the product has at least one child product.
				result = (childProducts != null && childProducts.Count > 0);
			}
			return result;
		}

        public static List<StoreProduct> GetAllPurchasedProducts()
        {
            List<StoreProduct> purchasedProducts = new List<StoreProduct>();
            foreach(StoreProduct product in Store.Instance.Products)
            {
                if(product.IsPurchased)
                {
                    purchasedProducts.Add(product);
                }
            }
            return purchasedProducts;
        }

        /// <summary>
        /// True when some purchased product is either not a subscription or a subscription whose
        /// IsActive is true; e.g. if the only purchased product is a subscription with IsActive
        /// false, the result is false.
        /// </summary>
        public static bool IsActivePaidUser()
        {
            bool isActiveUser = false;
            List<StoreProduct> purchasedProducts = GetAllPurchasedProducts();
            if (IsAnyProductPurchased() && purchasedProducts != null)
            {
                foreach (var product in purchasedProducts)
                { 
                    SubscriptionStoreProduct eachProduct = product as SubscriptionStoreProduct;
                    if ((eachProduct != null && eachProduct.IsActive) || eachProduct == null)// can be one time product with IsPurchased true
                    {
                        isActiveUser = true;
                        break;
                    }
                }
            }
            return isActiveUser;
        }
    }
}
