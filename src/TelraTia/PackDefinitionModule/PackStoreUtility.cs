/*
 * Answers purchase and lock questions by combining Store products with pack data from
 * PackDefinition. It also rebroadcasts Store purchase and restore successes as the
 * PurchaseStatusUpdated event. Lookups go through the Store and PackDefinition singletons, so both
 * must be available when these methods are called.
 */
using System;

using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;



namespace TelraTia.PackDefinitionModule
{
    public class PackStoreUtility : Singleton<PackStoreUtility>
    {
        // Use this to notify anything on IAP state changing
        public event Action PurchaseStatusUpdated
        {
            add { m_PurchaseStatusUpdated += value; }
            remove { m_PurchaseStatusUpdated -= value; }
        }
        
        protected override void Initialize()
        {
            // Both Store events lead to the same notification. The purchased product is not passed
            // on, so listeners must query the state again themselves.
            Store.PurchaseSucceeded += (StoreProduct obj) =>
            {
                OnPurchaseStatusUpdated();
            };

            Store.PurchaseRestoreSucceeded += () =>
            {
                OnPurchaseStatusUpdated();
            };
        }

        /// <summary>
        /// An unknown product id gives false.
        /// </summary>
        public static bool IsProductPurchased(string productID)
        {
            var isPurchased = false;

            var product = SingletonComponent<Store>.Instance.GetProduct(productID);
            if (null != product)
            {
                isPurchased = product.IsPurchased;
            }

            return isPurchased;
        }

        /// <summary>
        /// When the product has children, the result is true only if every non-null child is a free
        /// pack or is purchased; null children are ignored. With no children, the product's own
        /// purchase state decides. An unknown product gives false.
        /// </summary>
        public static bool AreAllChildProductsPurchased(string productID)
        {
            var isPurchased = false;

            var product = SingletonComponent<Store>.Instance.GetProduct(productID);
            if (null != product)
            {
                var childProducts = product.ChildProducts;
                if (null != childProducts && childProducts.Count > 0)
                {
                    isPurchased = true;
                    foreach (var childProduct in childProducts)
                    {
                        if (null != childProduct)
                        {
                            isPurchased &= IsProductFree(childProduct.ID) || childProduct.IsPurchased;
                        }
                    }
                }
                else
                {
                    isPurchased = product.IsPurchased;
                }
            }

            return isPurchased;
        }

        /// <summary>
        /// An item is locked only when it maps to a non-free pack that has a Store product not yet
        /// purchased. An empty id, an unknown item, a free pack or a missing product all give
        /// false.
        /// </summary>
        public static bool IsItemLockedInStore(string itemId)
        {
            var isLocked = false;

            if (!string.IsNullOrEmpty(itemId))
            {
                var pack = Singleton<PackDefinition>.Instance.GetPackForItem(itemId);
                if (null != pack && !pack.IsFree)
                {
                    var packProduct = SingletonComponent<Store>.Instance.GetProduct(pack.Name);
                    if (null != packProduct)
                    {
                        isLocked = !packProduct.IsPurchased;
                    }
                }
            }
            return isLocked;
        }

        public static bool IsPackPurchasable(string packName, bool checkChildren = false)
        {
            // The starting value is the inverse of what LockableItem.IsPackUnlocked reports.
            var isPurchasable = !LockableItem.IsPackUnlocked(packName, checkChildren);

            var product = SingletonComponent<Store>.Instance.GetProduct(packName);
            if (null != product)
            {
                // A subscription product counts as purchasable whatever its unlock state.
                if (product.Type == StoreProduct.eType.Subscription)
                {
                    isPurchasable = true;
                }
                else if (isPurchasable)
                {
                    if (null == product.ChildProducts || product.ChildProducts.Count == 0)
                    {
                        isPurchasable |= product.IsPurchasable;
                    }
                }
            }

            return isPurchasable;
        }

        public static bool IsStorePack(string packName)
        {
            var isPack = false;

            var product = SingletonComponent<Store>.Instance.GetProduct(packName);
            // A pack counts as a store pack only if the Store has a product with the same id as
            // its name.
            isPack = null != product;

            return isPack;
        }

        public static bool IsPaidUser()
        {
            var isPaidUser = false;

            foreach (var pack in Singleton<PackDefinition>.Instance.Packs)
            {
                // True as soon as any non-free pack is unlocked with its children checked. Free
                // packs never count.
                isPaidUser |= LockableItem.IsPackUnlocked(pack.Name, true) && !pack.IsFree;
            }

            return isPaidUser;
        }

        public static bool IsPackFree(string packName)
        {
            var isFree = false;

            var pack = Singleton<PackDefinition>.Instance.GetPack(packName);
            if (null != pack)
            {
                // The default pack counts as free even when its flag is false. An unknown name
                // gives false.
                isFree = pack.IsFree || pack.IsDefaultPack;
            }

            return isFree;
        }

        /// <summary>
        /// Unlike IsPackFree, this checks only the IsFree flag and gives false for an empty id.
        /// </summary>
        private static bool IsProductFree(string productID)
        {
            var isFree = false;

            if (!string.IsNullOrEmpty(productID))
            {
                var pack = Singleton<PackDefinition>.Instance.GetPack(productID);
                if (null != pack)
                {
                    isFree = pack.IsFree;
                }
            }

            return isFree;
        }

        private void OnPurchaseStatusUpdated()
        {
            // With no subscribers the delegate is null, so the check prevents a
            // NullReferenceException.
            if (null != m_PurchaseStatusUpdated)
            {
                m_PurchaseStatusUpdated();
            }
        }

        /// <summary>
        /// Backing delegate for the public event, whose add and remove accessors forward here.
        /// </summary>
        private event Action m_PurchaseStatusUpdated = null;
    }
}
