/*
 * Connects the Apple App Store to the generic store service. It holds the validated app receipt,
 * the Apple extensions obtained at store initialization, and a queue of App Store promoted
 * purchases. Initialize builds the app receipt and, when it is valid, copies per-product entries
 * into the inventory; the receipt is rebuilt after each completed purchase. Restore, promotion
 * ordering and visibility calls skip their store work until OnInitialized sets m_Extensions.
 * Promoted purchases arrive through the interceptor registered in CreateStoreConfiguration, wait
 * in the pending queue, and are continued or dropped by ProcessPendingPromotedPurchases.
 */
using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Debugging;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Security;

using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Services.AppleAppStore
{
    internal class AppleAppStoreService : StoreService<IAppleConfiguration, AppleAppStoreConfiguration>
    {
        /// <summary>
        /// Member order matters: SetPromotedProductVisibility casts these values by number to
        /// AppleStorePromotionVisibility, so DEFAULT, HIDE and SHOW must keep the same positions as
        /// that enum's members.
        /// </summary>
        public enum ePromotionVisibility
        {
            DEFAULT,
            HIDE,
            SHOW
        }

        /// <summary>
        /// Rebuilt from the Unity configuration in Initialize and OnPurchaseCompleted. It is null
        /// when there is no service configuration, and CreateReceipt returns null while it is.
        /// </summary>
        private AppleAppReceipt m_AppReceipt;
        private IAppleExtensions m_Extensions;
        /// <summary>
        /// Gates ProcessPendingPromotedPurchases: while false, intercepted promoted purchases stay
        /// queued until the property is set to true.
        /// </summary>
        private bool m_IsPromotedPurchasingEnabled;
        /// <summary>
        /// Products intercepted from App Store promotions that are waiting to continue. Each one is
        /// also added to m_RequestedProducts, and ClearPendingPromotedPurchases removes it from
        /// both.
        /// </summary>
        private readonly HashSet<Product> m_PendingPromotedPurchases = new HashSet<Product>();

        public AppleAppStoreService(IAPConfiguration config)
        : base(config)
        {
        }

        public bool IsPromotedPurchasingEnabled
        {
            get { return m_IsPromotedPurchasingEnabled; }
            set { SetPromotionalPurchasingEnabled(value); }
        }

        protected override AppStore StoreType
        {
            get { return AppStore.AppleAppStore; }
        }

        protected override string StoreID
        {
            get { return UnityEngine.Purchasing.AppleAppStore.Name; }
        }

        /// <summary>
        /// Extensions are fetched before the base call, so the deferred-purchase listener and the
        /// ask-to-buy flag are set before base handling runs. A null provider leaves m_Extensions
        /// as it was.
        /// </summary>
        public override void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
        {
            if (extensionProvider != null)
            {
                m_Extensions = extensionProvider.GetExtension<IAppleExtensions>();
            }

            if (m_Extensions != null)
            {
                m_Extensions.RegisterPurchaseDeferredListener(OnPurchaseDeferred);

                if (m_ServiceConfiguration != null)
                {
                    m_Extensions.simulateAskToBuy = m_ServiceConfiguration.SimulateAskToBuy;
                }
            }

            base.OnInitialized(controller, extensionProvider);
        }

        public override void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // Subscription failures with reason Unknown are not reported directly. The product
            // goes through purchase validation instead, and whichever validation callback fires
            // decides the outcome. All other failures go to the base handler.
            if (product != null && product.definition.type == ProductType.Subscription && reason == PurchaseFailureReason.Unknown)
            {
                ValidatePurchase(product, OnPurchaseValidationFailed, OnPurchaseValidationSucceeded, true);
            }
            else
            {
                base.OnPurchaseFailed(product, reason);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // After base initialization the app receipt is built from m_UnityConfiguration and
            // validated; on success, each inventory product with matching entries gets a fresh
            // receipt.
            m_AppReceipt = CreateAppReceipt(m_UnityConfiguration, m_ServiceConfiguration);

            ValidateAppReceipt(m_AppReceipt);
        }

        public override void OpenSubscriptionManagement()
        {
            Application.OpenURL("itms-apps://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/manageSubscriptions");
        }

        public override void RestorePurchases()
        {
            base.RestorePurchases();

            // Without extensions, only a warning is logged and no completion callback fires. When
            // payments are not allowed, the failure path runs at once instead of asking the store.
            if (m_Extensions != null)
            {
                if (CanMakePayments())
                {
                    m_Extensions.RestoreTransactions(OnRestoreTransactionsCompleted);
                }
                else
                {
                    OnRestoreTransactionsCompleted(false);
                }
            }
            else
            {
                Log.Warning("Cannot restore purchases (uninitialized).");
            }
        }

        public override bool CanMakePayments()
        {
            return base.CanMakePayments();
        }

        /// <summary>
        /// A product that carries its own receipt gets an AppleAppReceipt built from that receipt
        /// with the root certificate. Otherwise, entries for its storeSpecificId are taken from the
        /// cached app receipt. Returns null if the service configuration, product, app receipt or
        /// definition is missing, or if the app receipt has no entries for that ID.
        /// </summary>
        protected override IStoreProductReceipt CreateReceipt(Product product)
        {
            IStoreProductReceipt receipt = null;

            if (m_ServiceConfiguration != null && product != null)
            {
                ProductDefinition definition = product.definition;

                if (m_AppReceipt != null && definition != null)
                {
                    if (product.hasReceipt)
                    {
                        receipt = new AppleAppReceipt(product, m_ServiceConfiguration.RootCertificate);
                    }
                    else
                    {
                        IList<ApplePurchaseReceipt> purchaseReceipts = m_AppReceipt.GetReceiptsForProductID(definition.storeSpecificId);

                        if (purchaseReceipts != null)
                        {
                            receipt = new AppleAppReceipt(purchaseReceipts);
                        }
                    }
                }
            }

            return receipt;
        }

        protected override IAppleConfiguration CreateStoreConfiguration(ConfigurationBuilder configBuilder)
        {
            // The interceptor is set on the configuration the base builds, so App Store promoted
            // purchases reach OnPromotionalPurchase and are held until
            // ContinuePromotionalPurchases is called.
            IAppleConfiguration configuration = base.CreateStoreConfiguration(configBuilder);

            if (configuration != null)
            {
                configuration.SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase); // Allows promoted purchases.
            }

            return configuration;
        }

        protected override void OnPurchaseCompleted(Product product)
        {
            // The app receipt is re-read before the base handling, so any receipt CreateReceipt
            // builds from m_AppReceipt during that handling reflects the configuration's current
            // app receipt.
            m_AppReceipt = CreateAppReceipt(m_UnityConfiguration, m_ServiceConfiguration);

            base.OnPurchaseCompleted(product);
        }

        protected override void OnPurchaseSucceeded(StoreProduct product)
        {
            base.OnPurchaseSucceeded(product);

            // Any success also drops queued promoted purchases and their requested marks.
            ClearPendingPromotedPurchases();
        }

        protected override void OnProductsUpdated()
        {
            UpdatePromotedProductsVisibility(Products);

            base.OnProductsUpdated();
        }

        protected override void OnPurchasePendingValidationSucceeded(Product product)
        {
            base.OnPurchasePendingValidationSucceeded(product);
        }

        public void ProcessPendingPromotedPurchases()
        {
            // Nothing happens while promoted purchasing is disabled or the queue is empty.
            // Otherwise the age gate decides: closing or failing drops every queued product, and
            // success asks the store to continue the intercepted purchases.
            if (m_IsPromotedPurchasingEnabled && m_PendingPromotedPurchases.Count > 0)
            {
                ShowNativeAgeGate(ClearPendingPromotedPurchases, ClearPendingPromotedPurchases, ContinuePromotionalPurchases);
            }
        }

        public void SetPromotedProductVisibility(StoreProduct product, ePromotionVisibility visibility)
        {
            if (product != null)
            {
                SetPromotedProductVisibility(product.ActiveStoreSpecificID, visibility);
            }
        }

        /// <summary>
        /// Builds the list in the caller's order, skipping null entries and products that
        /// GetProduct cannot find; without extensions the list is built but not sent.
        /// </summary>
        public void SetPromotedProductsOrder(IList<StoreProduct> products)
        {
            if (products != null && IsPromotedPurchasingSupported())
            {
                List<Product> ordered = new List<Product>();

                for (int i = 0; i < products.Count; i++)
                {
                    StoreProduct product = products[i];

                    if (product != null)
                    {
                        Product meta = GetProduct(product.ActiveStoreSpecificID);

                        if (meta != null)
                        {
                            ordered.Add(meta);
                        }
                    }
                }

                if (m_Extensions != null)
                {
                    m_Extensions.SetStorePromotionOrder(ordered);
                }
            }
        }

        public void TriggerPromotedPurchase(StoreProduct product)
        {
            if (product != null)
            {
                RequestPromotedInAppPurchase(product.StoreSpecificID);
            }
        }

        private static AppleAppReceipt CreateAppReceipt(IAppleConfiguration unityConfig, AppleAppStoreConfiguration serviceConfig)
        {
            AppleAppReceipt receipt = null;

            if (serviceConfig != null)
            {
                receipt = new AppleAppReceipt(unityConfig, serviceConfig.RootCertificate);
            }

            return receipt;
        }

        private static float GetSystemVersion()
        {
            float version = -1f;

            return version;
        }

        private static bool IsPromotedPurchasingSupported()
        {
            return GetSystemVersion() >= 11f;
        }

        /// <summary>
        /// Opens an itms-services purchase-intent URL carrying the app's bundle identifier and the
        /// given product ID, which the App Store treats as a promoted purchase for that product. An
        /// empty ID is ignored without a log; an unsupported system logs a warning.
        /// </summary>
        internal static void RequestPromotedInAppPurchase(string productID)
        {
            if (IsPromotedPurchasingSupported())
            {
                if (!string.IsNullOrEmpty(productID))
                {
                    StringBuilder builder = new StringBuilder();

                    builder.Append("itms-services://?action=purchaseIntent");
                    builder.AppendFormat("&{0}={1}", "bundleId", Application.identifier);
                    builder.AppendFormat("&{0}={1}", "productIdentifier", productID);

                    string url = builder.ToString();

                    Log.Info("Opening \"{0}\".", url);

                    Application.OpenURL(url);
                }
            }
            else
            {
                Log.Warning("Promoted in-app purchases are not supported. iOS >= 11.0 is required.");
            }
        }

        private static void ShowNativeAgeGate(Action onClose = null, Action onFailure = null, Action onSuccess = null)
        {
            bool _result = false;

            if (!_result && onSuccess != null)
            {
                onSuccess.Invoke();
            }
        }

        private void ClearPendingPromotedPurchases()
        {
            // Order matters: queued products are removed from m_RequestedProducts first. Clearing
            // the queue first would leave them marked as requested.
            m_RequestedProducts.ExceptWith(m_PendingPromotedPurchases);
            m_PendingPromotedPurchases.Clear();
        }

        private void ContinuePromotionalPurchases()
        {
            if (m_Extensions != null)
            {
                m_Extensions.ContinuePromotionalPurchases();
            }
        }

        private void OnAppReceiptValidatationFailed(AppleAppReceipt receipt)
        {
            Log.Warning("AppReceipt validation failed.");
        }

        private void OnAppReceiptValidatationSucceeded(AppleAppReceipt receipt)
        {
            Log.Info("AppReceipt validation succeeded.");

            RefreshProductReceipts(receipt);
        }

        /// <summary>
        /// Registered as the promotional purchase interceptor. The product is marked as requested
        /// and queued, then processed at once if promoted purchasing is enabled; otherwise it waits
        /// until IsPromotedPurchasingEnabled becomes true. Because both sets are HashSets, a
        /// repeated intercept of the same product adds nothing.
        /// </summary>
        private void OnPromotionalPurchase(Product product)
        {
            if (product != null)
            {
                m_RequestedProducts.Add(product);
                m_PendingPromotedPurchases.Add(product);

                ProcessPendingPromotedPurchases();
            }
        }

        private void OnPurchaseDeferred(Product product)
        {
            Log.Info("Detected deferred purchase: {0}", product);
        }

        private void OnRefreshAppReceiptFailed()
        {
            Log.Warning("OnRefreshAppReceiptFailed");
        }

        private void OnRefreshAppReceiptSucceeded(string receipt)
        {
            Log.Info("OnRefreshAppReceiptSucceeded.");
        }

        /// <summary>
        /// The single completion path for restores, used both by the store callback and by the
        /// immediate failure when payments are not allowed.
        /// </summary>
        private void OnRestoreTransactionsCompleted(bool result)
        {
            if (result)
            {
                OnPurchaseRestoreSucceeded();
            }
            else
            {
                OnPurchaseRestoreFailed();
            }
        }

        private void RefreshAppReceipt()
        {
            if (m_Extensions != null)
            {
                m_Extensions.RefreshAppReceipt(OnRefreshAppReceiptSucceeded, OnRefreshAppReceiptFailed);
            }
        }

        /// <summary>
        /// Only a valid app receipt is used. Each inventory product with a non-empty
        /// StoreSpecificID and matching entries gets a new AppleAppReceipt over those entries.
        /// Products without entries keep the receipt they had.
        /// </summary>
        private void RefreshProductReceipts(AppleAppReceipt appReceipt)
        {
            if (m_Inventory != null && appReceipt != null && appReceipt.IsValid)
            {
                IList<StoreProduct> products = m_Inventory.Products;

                if (products != null)
                {
                    for (int i = 0; i < products.Count; i++)
                    {
                        StoreProduct product = products[i];

                        if (product != null)
                        {
                            string id = product.StoreSpecificID;

                            if (!string.IsNullOrEmpty(id))
                            {
                                IList<ApplePurchaseReceipt> receipts = appReceipt.GetReceiptsForProductID(id);

                                if (receipts != null)
                                {
                                    product.Receipt = new AppleAppReceipt(receipts);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetApplicationUsername(string applicationUsername)
        {
            if (m_Extensions != null)
            {
                m_Extensions.SetApplicationUsername(applicationUsername);
            }
        }

        /// <summary>
        /// Returns silently when promotions are unsupported, extensions are missing, or the ID
        /// matches no product.
        /// </summary>
        private void SetPromotedProductVisibility(string id, ePromotionVisibility visibility)
        {
            if (IsPromotedPurchasingSupported())
            {
                Product product = GetProduct(id);

                if (m_Extensions != null && product != null)
                {
                    m_Extensions.SetStorePromotionVisibility(product, (AppleStorePromotionVisibility)visibility);
                }
            }
        }

        /// <summary>
        /// Pending purchases are processed only on a false-to-true change. Going from false to true
        /// processes the queue; true to true, or any change to false, does not.
        /// </summary>
        private void SetPromotionalPurchasingEnabled(bool isEnabled)
        {
            bool isReady = !m_IsPromotedPurchasingEnabled && isEnabled;

            m_IsPromotedPurchasingEnabled = isEnabled;

            if (isReady)
            {
                ProcessPendingPromotedPurchases();
            }
        }

        /// <summary>
        /// For each product, the definition whose ID equals ActiveStoreSpecificID is shown in App
        /// Store promotions and every other definition is hidden. For definitions A and B with B
        /// active, A gets HIDE and B gets SHOW.
        /// </summary>
        private void UpdatePromotedProductsVisibility(IList<StoreProduct> products)
        {
            if (products != null && IsPromotedPurchasingSupported())
            {
                for (int i = 0; i < products.Count; i++)
                {
                    StoreProduct product = products[i];

                    if (product != null)
                    {
                        ICollection<StoreProductDefinition> definitions = product.AllDefinitions;

                        if (definitions != null)
                        {
                            string id = product.ActiveStoreSpecificID;

                            foreach (StoreProductDefinition definition in definitions)
                            {
                                if (definition != null)
                                {
                                    string sid = definition.ID;

                                    if (sid == id)
                                    {
                                        SetPromotedProductVisibility(sid, ePromotionVisibility.SHOW);
                                    }
                                    else
                                    {
                                        SetPromotedProductVisibility(sid, ePromotionVisibility.HIDE);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or invalid receipt takes the failure path, which only logs a warning, so
        /// inventory receipts are not refreshed.
        /// </summary>
        private void ValidateAppReceipt(AppleAppReceipt receipt)
        {
            if (receipt != null && receipt.IsValid)
            {
                OnAppReceiptValidatationSucceeded(receipt);
            }
            else
            {
                OnAppReceiptValidatationFailed(receipt);
            }
        }
    }
}
