/*
 * Implements the store-front queries on top of the Store singleton. Most methods look a product up
 * by ID and return one of its properties, or false, 0 or null when the ID is unknown. Products
 * that unlock multiple packs are judged through their ChildProducts list, and catalogue-wide
 * checks loop over Store.Instance.Products. RegisterDelegates wires static Store and
 * StoreLocalization events to handlers that turn them into the base class events.
 */
using System.Collections.Generic;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Localization;

namespace TelraTia.StoreFront
{
    public class StoreFrontUnityIAPUtility : StoreFrontStoreUtility<StoreFrontUnityIAPUtility>
    {
        public override double DefaultPrice
        {
            get
            {
                return 0.01D;
            }
        }

        /// <summary>
        /// True only when the product exists, has at least one child and every non-null child is
        /// purchased; a missing product or empty child list gives false. Example: children
        /// [purchased, null, not purchased] give false, because the null child is skipped and the
        /// last one clears the flag.
        /// </summary>
        public override bool AreAllChildProductsPurchased(string productID)
        {
            var allChildPacksUnlocked = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                var childProducts = storeProduct.ChildProducts;
                if (null != childProducts && childProducts.Count > 0)
                {
                    allChildPacksUnlocked = true;
                    foreach (var childProduct in childProducts)
                    {
                        if (null != childProduct)
                        {
                            allChildPacksUnlocked &= childProduct.IsPurchased;
                        }
                    }
                }
            }

            return allChildPacksUnlocked;
        }

        /// <summary>
        /// Starts from the child count and subtracts one for each non-null child for which
        /// AreAllChildProductsPurchased(child ID) holds, meaning that child's own children are all
        /// purchased; null children stay counted. Example: three children, one null and one whose
        /// children are all bought, give 3 - 1 = 2. An unknown ID or no children gives 0.
        /// </summary>
        public override int NumberOfChildProductsLocked(string productID)
        {
            int numChildPackLocked = 0;
            var storeProduct = Store.Instance.GetProduct(productID);

            if (null != storeProduct)
            {
                var childProducts = storeProduct.ChildProducts;
                if (null != childProducts && childProducts.Count > 0)
                {
                    numChildPackLocked = childProducts.Count;
                    foreach (var childProduct in childProducts)
                    {
                        if (null != childProduct)
                        {
                            if (this.AreAllChildProductsPurchased(childProduct.ID))
                            {
                                numChildPackLocked--;                           
                            }
                        }
                    }
                }
            }

            return numChildPackLocked;
        }

        /// <summary>
        /// ANDs LockableItem.IsPackUnlocked(ID, true) over every non-null product, so one locked
        /// product makes the result false; a null or empty product list gives true.
        /// </summary>
        public override bool AreAllProductsUnlocked()
        {
            bool allPacksUnlocked = true;
            var products = Store.Instance.Products;
            if (null != products)
            {
                for (int index = 0; index < products.Count; ++index)
                {
                    var product = products[index];
                    if (null != product)
                    {
                        allPacksUnlocked &= TelraTia.PackDefinitionModule.LockableItem.IsPackUnlocked(product.ID, true);
                    }
                }
            }

            return allPacksUnlocked;
        }

        /// <summary>
        /// An unknown product reports 0; if the store's value carries a fraction, the int cast
        /// truncates it toward zero.
        /// </summary>
        public override int GetDiscountPercentage(string productID)
        {
            int discountPercentage = 0;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                discountPercentage = (int)storeProduct.DiscountPercentage;
            }

            return discountPercentage;
        }

        /// <summary>
        /// An unknown product returns 0, which callers cannot tell apart from a zero price.
        /// </summary>
        public override double GetPrice(string productID)
        {
            double price = 0;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                price = (double)storeProduct.Price;
            }

            return price;
        }

        /// <summary>
        /// Returns null for an unknown product, so callers must handle null; GetOriginalPriceString
        /// behaves the same way.
        /// </summary>
        public override string GetPriceString(string productID)
        {
            string priceString = null;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                priceString = storeProduct.PriceString;
            }

            return priceString;
        }

        public override string GetOriginalPriceString(string productID)
        {
            string originalPriceString = null;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                originalPriceString = storeProduct.OriginalPriceString;
            }

            return originalPriceString;
        }

        /// <summary>
        /// ORs IsOnSale over every non-null product; a null or empty list gives false.
        /// </summary>
        public override bool IsAnyProductOnSale()
        {
            bool saleFound = false;

            var products = Store.Instance.Products;
            if (null != products)
            {
                for (int index = 0; index < products.Count; ++index)
                {
                    var product = products[index];
                    if (null != product)
                    {
                        saleFound |= product.IsOnSale;
                    }
                }
            }

            return saleFound;
        }

        public override bool IsOnSale(string productID)
        {
            bool isOnSale = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                isOnSale = storeProduct.IsOnSale;
            }

            return isOnSale;
        }

        public override bool IsPurchasable(string productID)
        {
            bool isPurchasable = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                isPurchasable = storeProduct.IsPurchasable;
            }

            return isPurchasable;
        }

        /// <summary>
        /// Unknown IDs count as not unlocked, so StoreFrontScrollData sorts and places them as
        /// locked packs.
        /// </summary>
        public override bool IsUnlocked(string productID)
        {
            bool isUnlocked = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                isUnlocked = StoreUtility.IsProductPurchased(storeProduct);
            }

            return isUnlocked;
        }

        public override void Purchase(string productID)
        {
            var storeProduct = Store.Instance.GetProduct(productID);
            Store.Instance.Purchase(storeProduct);
        }

        public override bool ShouldDisplayDiscounts(string productID)
        {
            bool displayDiscounts = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                displayDiscounts = storeProduct.ShouldDisplayDiscounts;
            }

            return displayDiscounts;
        }

        public override bool UnlocksMultiplePacks(string productID)
        {
            bool multiplePacksUnlocked = false;

            var storeProduct = Store.Instance.GetProduct(productID);
            if (null != storeProduct)
            {
                multiplePacksUnlocked = StoreUtility.UnlocksMultiplePacks(storeProduct);
            }

            return multiplePacksUnlocked;
        }

        /// <summary>
        /// Each method group binds to the overload that matches its event's delegate type, which
        /// may be a local adapter below or a base raiser. These are static events, so the
        /// subscriptions stay until UnregisterDelegates removes them.
        /// </summary>
        protected override void RegisterDelegates()
        {
            TelraTia.UnityIAP.Store.ProductsUpdated += OnProductsUpdated;
            TelraTia.UnityIAP.Store.PurchaseFailed += OnPurchaseFailed;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed += OnPurchaseRestoreFailed;
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
            TelraTia.UnityIAP.Store.PurchaseSucceeded += OnPurchaseSucceeded;
            StoreLocalization.LocaleChanged += OnStoreLocaleChanged;
            TelraTia.UnityIAP.Store.ProductRetrievalSuccess += OnProductRetrievalSuccess;
        }

        /// <summary>
        /// Removal must name the same handlers as RegisterDelegates, or the static events keep
        /// references to this instance.
        /// </summary>
        protected override void UnregisterDelegates()
        {
            TelraTia.UnityIAP.Store.ProductsUpdated -= OnProductsUpdated;
            TelraTia.UnityIAP.Store.PurchaseFailed -= OnPurchaseFailed;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed -= OnPurchaseRestoreFailed;
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded -= OnPurchaseRestoreSucceeded;
            TelraTia.UnityIAP.Store.PurchaseSucceeded -= OnPurchaseSucceeded;
            StoreLocalization.LocaleChanged -= OnStoreLocaleChanged;
            TelraTia.UnityIAP.Store.ProductRetrievalSuccess -= OnProductRetrievalSuccess;
        }

        /// <summary>
        /// The specific event comes first: PurchasingUnavailable also raises PurchaseRestricted,
        /// and UserCancelled also raises PurchaseCancelled. Every failure, cancellations included,
        /// then raises PurchaseFailed with the product ID.
        /// </summary>
        void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
        {
            var productID = product.ID;

            switch (reason)
            {
                case ePurchaseFailureReason.PurchasingUnavailable:
                    OnPurchaseRestricted();
                    break;

                case ePurchaseFailureReason.UserCancelled:
                    OnPurchaseCancelled(productID);
                    break;

                default:
                    break;
            }
            OnPurchaseFailed(productID);
        }

        /// <summary>
        /// Forwards a new empty list, so PurchaseRestoreSucceeded subscribers get no product IDs
        /// from this store.
        /// </summary>
        void OnPurchaseRestoreSucceeded()
        {
            List<string> restoredPacks = new List<string>();
            OnPurchaseRestoreSucceeded(restoredPacks);
        }

        void OnPurchaseSucceeded(StoreProduct product)
        {
            OnPurchaseSucceeded(product.ID);
        }

        /// <summary>
        /// Listeners receive only the locale's CountryCode.
        /// </summary>
        void OnStoreLocaleChanged(StoreLocale locale)
        {
            OnCountryCodeChanged(locale.CountryCode);
        }
    }
}
