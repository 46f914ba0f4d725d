/*
 * Abstract singleton base for store access. Subclasses answer product, price and purchase queries,
 * and relay their store's callbacks into the events declared here. Initialize runs the base
 * singleton setup and then RegisterDelegates, so store subscriptions exist once the singleton has
 * initialized. Subclasses raise events through the protected On methods, each of which does
 * nothing when no handler is attached.
 */
using TelraTia.PackDefinitionModule;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using System.Collections.Generic;
using TelraTia.UnityIAP.Localization;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// A concrete subclass passes itself as T, as StoreFrontUnityIAPUtility does, so
    /// Singleton&lt;T&gt; hands out an instance of that subclass.
    /// </summary>
    public abstract class StoreFrontStoreUtility<T> : Singleton<T>
        where T : Singleton<T>, new()
    {
        #region Events

        public event System.Action ProductsUpdated;
        public event System.Action PurchaseRestoreCancelled;
        public event System.Action PurchaseRestoreFailed;
        public event System.Action PurchaseRestoreInitiated;
        public event System.Action PurchaseRestricted;
        public event System.Action StatusUpdated;

        public event System.Action<List<string>> PurchaseRestoreSucceeded;

        public event System.Action<string> CountryCodeChanged;
        public event System.Action<string> PurchaseCancelled;
        public event System.Action<string> PurchaseFailed;
        public event System.Action<string> PurchaseInitiated;
        public event System.Action<string> PurchaseSucceeded;

        public event System.Action ProductRetrievalSuccess;

        #endregion

        public abstract double DefaultPrice
        {
            get;
        }

        // helpers

        public abstract bool AreAllChildProductsPurchased(string productID);

        public abstract bool AreAllProductsUnlocked();

        public abstract bool IsAnyProductOnSale();

        public abstract bool IsOnSale(string productID);

        public abstract bool IsPurchasable(string productID);

        public abstract bool IsUnlocked(string productID);

        public abstract bool ShouldDisplayDiscounts(string productID);

        /// <summary>
        /// StoreFrontScrollData places products for which this returns true apart from ordinary
        /// packs and leaves them out of its column fill passes.
        /// </summary>
        public abstract bool UnlocksMultiplePacks(string productID);

        // prices

        public abstract double GetPrice(string productID);

        public abstract int GetDiscountPercentage(string productID);

        public abstract int NumberOfChildProductsLocked(string productID);

        public abstract string GetOriginalPriceString(string productID);

        public abstract string GetPriceString(string productID);

        // purchase

        public abstract void Purchase(string productID);

        // methods

        protected override void Initialize()
        {
            // Subscriptions are made only after base initialization has run.
            base.Initialize();
            RegisterDelegates();
        }

        /// <summary>
        /// Subclasses subscribe to their store's callbacks here, and UnregisterDelegates must
        /// remove exactly the same handlers.
        /// </summary>
        protected abstract void RegisterDelegates();

        protected abstract void UnregisterDelegates();

        #region Event Callers

        protected void OnCountryCodeChanged(string countryCode)
        {
            // The null check skips the call when nothing is subscribed, which would otherwise
            // throw NullReferenceException; the other raisers follow the same pattern.
            if (this.CountryCodeChanged != null)
            {
                this.CountryCodeChanged(countryCode);
            }
        }

        protected void OnProductsUpdated()
        {
            if (this.ProductsUpdated != null)
            {
                this.ProductsUpdated();
            }
        }

        protected void OnPurchaseCancelled(string productID)
        {
            if (this.PurchaseCancelled != null)
            {
                this.PurchaseCancelled(productID);
            }
        }

        protected void OnPurchaseFailed(string productID)
        {
            if (this.PurchaseFailed != null)
            {
                this.PurchaseFailed(productID);
            }
        }

        protected void OnPurchaseInitiated(string productID)
        {
            if (this.PurchaseInitiated != null)
            {
                this.PurchaseInitiated(productID);
            }
        }

        protected void OnPurchaseRestoreCancelled()
        {
            if (this.PurchaseRestoreCancelled != null)
            {
                this.PurchaseRestoreCancelled();
            }
        }

        protected void OnPurchaseRestoreFailed()
        {
            if (this.PurchaseRestoreFailed != null)
            {
                this.PurchaseRestoreFailed();
            }
        }

        protected void OnPurchaseRestoreInitiated()
        {
            if (this.PurchaseRestoreInitiated != null)
            {
                this.PurchaseRestoreInitiated();
            }
        }

        /// <summary>
        /// Every subscriber receives the same list object.
        /// </summary>
        protected void OnPurchaseRestoreSucceeded(List<string> productIDs)
        {
            if (this.PurchaseRestoreSucceeded != null)
            {
                this.PurchaseRestoreSucceeded(productIDs);
            }
        }

        protected void OnPurchaseRestricted()
        {
            if (this.PurchaseRestricted != null)
            {
                this.PurchaseRestricted();
            }
        }

        protected void OnPurchaseSucceeded(string productID)
        {
            if (this.PurchaseSucceeded != null)
            {
                this.PurchaseSucceeded(productID);
            }
        }

        protected void OnStatusUpdated()
        {
            if (this.StatusUpdated != null)
            {
                this.StatusUpdated();
            }
        }

        protected void OnProductRetrievalSuccess()
        {
            if (this.ProductRetrievalSuccess != null)
            {
                this.ProductRetrievalSuccess();
            }
        }

        #endregion
    }
}
