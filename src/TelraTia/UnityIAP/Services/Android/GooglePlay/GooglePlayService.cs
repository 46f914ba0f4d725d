/*
 * Manages Google Play purchases by keeping a list of purchase receipts, saved as JSON through
 * SaveManager. Initialize loads the saved receipts and attaches them to inventory products.
 * OnInitialized then sets them aside as offline receipts, lets the base class run, and merges what
 * was collected meanwhile through FilterValidReceipts before saving. Completed purchases, restores
 * and the first successful initialization each build receipts from Unity IAP products and merge
 * them by transaction ID through AddReceiptToList, followed by SaveAllReceipts. Consumables are
 * consumed through the native interop once validation succeeds, and a debug flag file can trigger
 * a full clear of purchases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Security;
using TelraTia.Utilities;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
    /// <summary>
    /// Service for handling Google Play purchase transactions.
    /// </summary>
    internal class GooglePlayService : AndroidStoreService<IGooglePlayConfiguration, GooglePlayConfiguration>
    {
        #region Constants
        /// <summary>
        /// Name of a package file that, when present and the debug clear-purchases setting is on,
        /// makes OnInitialized call ClearPurchases. The file is deleted afterwards, so each file
        /// triggers one clear.
        /// </summary>
        private const string CLEAR_PURCHASES_FLAG_FILE_NAME = "ClearPurchases";
        /// <summary>
        /// Page opened by OpenSubscriptionManagement so the user can manage subscriptions in the
        /// store.
        /// </summary>
        private const string SUBSCRIPTION_MANAGEMENT_URI = "https://play.google.com/store/account/subscriptions";
        /// <summary>
        /// SaveManager key holding the serialized receipt list. LoadReceipts registers it with
        /// AddEncryptedKey before reading it.
        /// </summary>
        private const string GOOGLE_RECEIPTS_KEY = @"GOOGLE_RECEIPTS";
        private const string GOOGLE_RECEIPTS_DEFAULT = @"";
        /// <summary>
        /// Object and array names written by ToJson and looked up by LoadReceipts. Both sides must
        /// use the same names, or saved receipts stop loading.
        /// </summary>
        private const string ROOT = @"GoogleAppValidator";
        private const string PURCHASE_RECEIPTS = @"PurchaseReceipts";
        private const string OFFLINE_TRANSACTION_ID = @"OFFLINE";
        /// <summary>
        /// Saved flag that reads as true when absent. SaveRestoredItems sets it to false, so the
        /// restore step after initialization happens only on the first launch that gets that far.
        /// </summary>
        private const string FIRST_LAUNCH_KEY = "FIRST_LAUNCH_GOOGLE_SERVICE";
        /// <summary>
        /// Indent passed to each receipt's ToJson so its entry nests under the receipts array in
        /// the saved text.
        /// </summary>
        private const int INDENT_LENGTH = 3;
        #endregion // Constants

        #region Protected Properties
        /// <summary>
        /// Gets the currently supported store type.
        /// </summary>
        /// <value>The store type.</value>
        protected override AppStore StoreType
        {
            get { return AppStore.GooglePlay; }
        }

        /// <summary>
        /// Gets the type of the purchase option item.
        /// </summary>
        /// <value>The type of the purchase option item.</value>
        protected override string StoreID
        {
            get { return "GooglePlay"; }
        }
        #endregion // Protected Properties

        /// <summary>
        /// Native bridge used for consuming purchases and for checking or deleting package files.
        /// The wrapper methods below check it for null before each call.
        /// </summary>
        private readonly GooglePlayInterop m_Interop = new GooglePlayInterop();
        /// <summary>
        /// Working receipt list. SaveAllReceipts persists it, GetReceipts searches it and
        /// AddReceiptToList merges into it.
        /// </summary>
        private List<GooglePlayPurchaseReceipt> m_Receipts = new List<GooglePlayPurchaseReceipt>();
        /// <summary>
        /// Receipts that were loaded before store initialization. FilterValidReceipts compares them
        /// with the receipts gathered during base.OnInitialized.
        /// </summary>
        private List<GooglePlayPurchaseReceipt> m_OfflineReceipts = new List<GooglePlayPurchaseReceipt>();

        #region Constructor & Destructor
        /// <summary>
        /// Default constructor. Creates instance of a service with a specified configuration.
        /// </summary>
        public GooglePlayService(IAPConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Detaches the handlers that Initialize attached.
        /// </summary>
        ~GooglePlayService()
        {
            PurchaseRestoreSucceeded -= OnRestoreComplete;
            InitializationSucceeded -= SaveRestoredItems;
        }
        #endregion // Constructors

        #region Initialization
        public override void Initialize()
        {
            // Handlers are attached before base.Initialize runs, so they are in place for any
            // event it raises.
            PurchaseRestoreSucceeded += OnRestoreComplete;

            // On the first launch, SaveRestoredItems runs once initialization succeeds, to record
            // receipts for products that already own one.
            if (SaveManager.Instance.Load(FIRST_LAUNCH_KEY, true))
            {
                InitializationSucceeded += SaveRestoredItems;
            }

            base.Initialize();
            // Saved receipts are loaded after the base initialization and then attached to
            // inventory products by RefreshProductReceipts.
            LoadLocalReceipts();
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
        {
            // Debugging mode
            if (controller != null &&
                GooglePlayDebugSettings.IsClearPurchasesEnabled &&
                PackageFileExists(CLEAR_PURCHASES_FLAG_FILE_NAME))
            {
                // Debug reset, followed by removal of the flag file so it is not repeated on the
                // next launch.
                ClearPurchases(controller.products);
                DeletePackageFile(CLEAR_PURCHASES_FLAG_FILE_NAME);
            }

            // The loaded receipts move to the offline list and m_Receipts is emptied first. Any
            // receipt added to m_Receipts during base.OnInitialized is then treated as online by
            // FilterValidReceipts.
            m_OfflineReceipts.AddRange(m_Receipts);
            m_Receipts.Clear();
            base.OnInitialized(controller, extensionProvider);

            // Rebuilds m_Receipts from the online receipts, checked against the offline ones, and
            // saves the result.
            FilterValidReceipts(m_OfflineReceipts, ref m_Receipts);
            SaveAllReceipts();
        }

        /// <summary>
        /// Keeps online receipts for non-subscription products as they are. A subscription, or a
        /// product the Store does not know, needs an offline receipt with the same transaction ID,
        /// otherwise it is dropped. Example: online T1 has autoRenew false and offline T1 has an
        /// expiration date, so the offline T1 is kept with autoRenew set to false. If online T1
        /// auto-renews, or offline T1 has no expiration date, the online T1 is kept instead.
        /// </summary>
        private void FilterValidReceipts(List<GooglePlayPurchaseReceipt> offlineReceiptList, ref List<GooglePlayPurchaseReceipt> onlineCurrentList)
        {
            List<GooglePlayPurchaseReceipt> receiptList = new List<GooglePlayPurchaseReceipt>();

            for (int i = 0; i < onlineCurrentList.Count; i++)
            {
                GooglePlayPurchaseReceipt onlineReceipt = onlineCurrentList[i];
                GooglePlayPurchaseReceipt matchingOfflineReceipt = null;
                StoreProduct storeProduct = Store.Instance.GetProduct(onlineReceipt.productID);

                // Automatically add this online receipt if it's not a subscription
                // We don't care if Google Play has registered it as such
                if (storeProduct != null && storeProduct.Type != StoreProduct.eType.Subscription)
                {
                    receiptList.Add(onlineReceipt);
                    continue;
                }

                // Let's see if the online receipt we got belongs to any of the receipts we have in memory
                for (int j = 0; j < offlineReceiptList.Count; j++)
                {
                    if (onlineReceipt.transactionID == offlineReceiptList[j].transactionID)
                    {
                        matchingOfflineReceipt = offlineReceiptList[j];
                        break;
                    }
                }

                // Given we got matching receipt
                // If AutoRenew is not reported as false
                // we're going to trust Google Play and consider this receipt valid
                // Or if we're unable to get a valid expiration date in the offline receipt
                // that means we're not doing subscription management properly
                if (matchingOfflineReceipt != null && (onlineReceipt.autoRenew || matchingOfflineReceipt.expirationDate == new DateTime()))
                {
                    receiptList.Add(onlineReceipt);
                }
                else
                // We didn't have a valid offline receipt or AutoRenew was false
                // and so, we keep the offline receipt without auto renewal
                {
                    if (matchingOfflineReceipt != null)
                    {
                        matchingOfflineReceipt.autoRenew = false;
                        receiptList.Add(matchingOfflineReceipt);
                    }
                }
            }

            // The rebuilt list replaces the online list only when offline receipts exist. With
            // none, every online receipt stays, including subscriptions that had no match.
            if (offlineReceiptList.Count > 0)
            {
                onlineCurrentList.Clear();
                onlineCurrentList.AddRange(receiptList);
            }
        }

        public override void OpenSubscriptionManagement()
        {
            Application.OpenURL(SUBSCRIPTION_MANAGEMENT_URI);
        }

        #endregion  // Initialization

        #region Public Methods
        /// <summary>
        /// Creates payload object for specified purchase container;
        /// can but doesn't have to include store-specific content.
        /// </summary>
		/// <param name="product">The purchase container with which to create the purchase option payload.</param>
		/// <returns>A new purchase option payload object.</returns>
        protected override string CreatePurchasePayload(StoreProduct product)
        {
            // Create new payload.
            string result = null;

            // Builds a developer payload from the product's existing receipt and returns it as
            // JSON. A null product, or a Create call that returns null, gives a null payload.
            if (product != null)
            {
                GooglePlayDeveloperPayload options = GooglePlayDeveloperPayload.Create(product.Receipt);
                if (options != null)
                {
                    result = options.ToJson();
                }
            }

            // Return new payload
            return result;
        }

        /// <summary>
        /// Required concrete implementation for retrieving a specific store's receipt. 
        /// </summary>
        /// <returns>IStoreProductReceipt.</returns>
        /// <param name="product">Product to retrieve receipt.</param>
        protected override IStoreProductReceipt CreateReceipt(Product product)
        {
            IStoreProductReceipt result = null;

            // Without a service configuration this returns null. Otherwise the app receipt is
            // built with the configured public key.
            if (m_ServiceConfiguration != null)
            {
                // Create Play store app receipt to get all purchase
                // receipts that are available on the device.
                result = new GooglePlayAppReceipt(product, m_ServiceConfiguration.PublicKey);
                var playAppReceipt = (result as GooglePlayAppReceipt);

                // Make sure all receipts for this product are catalogued
                if (product != null)
                {
                    ProductDefinition definition = product.definition;
                    if (definition != null)
                    {
                        // Every purchase receipt in the app receipt whose product ID equals this
                        // product's store-specific ID is merged by transaction ID. The list is
                        // saved once, after the loop.
                        for (int i = 0; i < playAppReceipt.Receipts.Count; i++)
                        {
                            GooglePlayPurchaseReceipt googleReceipt = playAppReceipt.Receipts[i];

                            if (googleReceipt != null &&
                                googleReceipt.productID == definition.storeSpecificId)
                            {
                                AddReceiptToList(googleReceipt);
                            }
                        }
                        SaveAllReceipts();
                    }
                }
            }

            // Return purchase receipt
            return result;
        }

        /// <summary>
        /// CreateStoreConfiguration
        /// </summary>
        /// <returns>The IGooglePlayConfiguration object on success, null on failure.</returns>
        /// <param name="configBuilder">ConfigurationBuilder object, built already at this point.</param>
        protected override IGooglePlayConfiguration CreateStoreConfiguration(ConfigurationBuilder configBuilder)
        {
            // The public key from the service configuration is applied to the base configuration
            // only when both the configuration and the key exist.
            IGooglePlayConfiguration result = base.CreateStoreConfiguration(configBuilder);

            if (m_ServiceConfiguration != null)
            {
                InAppSecret secret = m_ServiceConfiguration.PublicKey;
                if (secret != null)
                {
                    result.SetPublicKey(secret.Text);
                }
            }

            return result;
        }
        #endregion // Public Methods

        #region Protected Methods
        protected override void OnPurchaseCompleted(Product product)
        {
            // After the base class handles completion, a receipt built locally from the product is
            // merged and saved. The purchase is recorded without waiting for store receipt data.
            base.OnPurchaseCompleted(product);

            // Create an offline receipt 
            var offlineReceipt = CreateOfflinePurchaseReceipt(product);
            // AddReceiptToList ignores null, which CreateOfflinePurchaseReceipt returns when the
            // product has no receipt.
            AddReceiptToList(offlineReceipt);

            SaveAllReceipts();
        }

        protected override void OnPurchasePendingValidationSucceeded(Product product)
        {
            StoreProduct storeProduct = GetStoreProduct(product);
            // Consumables that have a receipt are consumed by store-specific ID before the base
            // class handles the validated purchase.
            if (storeProduct.Type == StoreProduct.eType.Consumable)
            {
                if (product.hasReceipt)
                {
                    // Consume unfinished purchases
                    ProductDefinition definition = product.definition;
                    if (definition != null)
                    {
                        ConsumePurchase(definition.storeSpecificId);
                    }
                }
            }

            base.OnPurchasePendingValidationSucceeded(product);
        }

        protected override string GetAppDetailsURI()
        {
            // Store deep link to this app's details page, built from the application identifier.
            return string.Format("market://details?id={0}", Application.identifier);
        }
        #endregion // Protected Methods

        #region Private Methods
        /// <summary>
        /// Consumes every product that has a receipt and sets each matching StoreProduct's
        /// PurchaseCount to zero. The telemetry event is logged even when the collection is null.
        /// </summary>
        private void ClearPurchases(ProductCollection productCollection)
        {
            if (productCollection != null)
            {
                var productList = productCollection.all;
                for (int i = 0; i < productList.Count; i++)
                {
                    var product = productList[i];
                    if (product != null)
                    {
                        if (product.hasReceipt)
                        {
                            // Consume unfinished purchases
                            ProductDefinition definition = product.definition;
                            if (definition != null)
                            {
                                ConsumePurchase(definition.storeSpecificId);
                            }
                        }

                        // Reset purchase count
                        StoreProduct storeProduct = GetStoreProduct(product);
                        if (storeProduct != null)
                        {
                            storeProduct.PurchaseCount = 0;
                        }
                    }
                }
            }

            GooglePlayTelemetry.OnPurchasesCleared();
        }

        private void ConsumePurchase(string productID)
        {
            if (m_Interop != null)
            {
                m_Interop.ConsumePurchase(productID);
            }
        }

        private void DeletePackageFile(string fileName)
        {
            if (m_Interop != null)
            {
                m_Interop.DeletePackageFile(fileName);
            }
        }

        /// <summary>
        /// Reports false when there is no interop, so no clear is triggered.
        /// </summary>
        private bool PackageFileExists(string fileName)
        {
            bool result = false;
            if (m_Interop != null)
            {
                result = m_Interop.PackageFileExists(fileName);
            }
            return result;
        }

        /// <summary>
        /// Gets the stored receipts for the given product ID, or all receipts if none is given.
        /// </summary>
        /// <returns>The matching receipts.</returns>
        private GooglePlayPurchaseReceipt[] GetReceipts(string productID)
        {
            List<GooglePlayPurchaseReceipt> list = new List<GooglePlayPurchaseReceipt>();

            if (m_Receipts != null)
            {
                // A null or empty product ID returns the whole list as an array. Otherwise only
                // non-null receipts with exactly that product ID are returned. The result is an
                // array in every case, empty when nothing matches.
                if (string.IsNullOrEmpty(productID))
                {
                    return m_Receipts.ToArray();
                }

                for (int i = 0; i < m_Receipts.Count; i++)
                {
                    GooglePlayPurchaseReceipt receipt = m_Receipts[i];
                    if (receipt != null)
                    {
                        if (productID == receipt.productID)
                        {
                            list.Add(receipt);
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// For each inventory product, the first definition whose store-specific ID has stored
        /// receipts sets the product's Receipt to a new GooglePlayAppReceipt of those receipts. The
        /// break skips its remaining definitions. Products with no match keep their current
        /// Receipt.
        /// </summary>
        private void RefreshProductReceipts()
        {
            if (m_Inventory != null)
            {
                var productList = m_Inventory.Products;
                if (productList != null)
                {
                    for (int i = 0; i < productList.Count; i++)
                    {
                        var product = productList[i];
                        if (product != null)
                        {
                            foreach (var productDefinition in product.AllDefinitions)
                            {
                                string storeSpecificID = productDefinition.StoreSpecificID;
                                if (!string.IsNullOrEmpty(storeSpecificID))
                                {
                                    GooglePlayPurchaseReceipt[] receipts = GetReceipts(storeSpecificID);
                                    if (receipts != null && receipts.Length > 0)
                                    {
                                        product.Receipt = new GooglePlayAppReceipt(receipts);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void LoadReceipts()
        {
            SaveManager.Instance.AddEncryptedKey(GOOGLE_RECEIPTS_KEY);
            // Nothing changes when no receipts were saved, because the rest of the method runs
            // only for non-empty text.
            string text = SaveManager.Instance.Load(GOOGLE_RECEIPTS_KEY, string.Empty);

            if (!string.IsNullOrEmpty(text))
            {
                JSONFile file = ScriptableObject.CreateInstance<JSONFile>();
                // A parse failure is only logged. The method continues, clears m_Receipts and
                // loads nothing unless the ROOT key is found.
                try
                {
                    file.ParseFromString(text);
                }
                catch (Exception e)
                {
                    if (e != null && !string.IsNullOrEmpty(e.Message))
                    {
						UnityEngine.Debug.LogError("Failed parsing local receipts from string with error: " + e.Message);
                    }
                }

                if (m_Receipts != null)
                {
                    m_Receipts.Clear();

                    if (file != null && file.ContainsKey(ROOT))
                    {
                        var hashtable = file.GetObjectValue(ROOT, null) as Hashtable;
                        if (hashtable != null)
                        {

                            var receiptList = hashtable.GetArray<Hashtable>(PURCHASE_RECEIPTS, null);
                            if (receiptList != null)
                            {
                                for (int i = 0; i < receiptList.Count; i++)
                                {
                                    if (receiptList != null)
                                    {
                                        var hashtableItem = receiptList[i];
                                        if (hashtableItem != null)
                                        {
                                            GooglePlayPurchaseReceipt receipt = new GooglePlayPurchaseReceipt();
                                            // Each entry is filled from the keys in
                                            // GooglePlayPurchaseReceipt.Keys through
                                            // LoadPurchaseData(Hashtable).
                                            receipt.LoadPurchaseData(hashtableItem);
                                            m_Receipts.Add(receipt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges by transaction ID. A new ID is appended. A stored receipt is replaced only when
        /// the new one has a purchase date no earlier than the stored one and a set expiration
        /// date. Example: T1 is stored, and a newer T1 arrives with the default expiration date, so
        /// the stored one stays. Receipts from CreateOfflinePurchaseReceipt have no expiration
        /// date, so they can add new IDs but never replace stored ones.
        /// </summary>
        private void AddReceiptToList(GooglePlayPurchaseReceipt newReceipt = null)
        {
            if (newReceipt != null)
            {
                // Search for existing purchase receipt 
                int index = m_Receipts.FindIndex(item => item.transactionID == newReceipt.transactionID);

                if (index >= 0 && index < m_Receipts.Count)
                {
                    if (newReceipt.purchaseDate >= m_Receipts[index].purchaseDate)
                    {
                        // Just in case the online service messes up
                        // let's validate the new receipt.
                        // If we cannot successfully validate the online subscription
                        // data, we're going to trust our own offline data
                        if (newReceipt.expirationDate > new System.DateTime())
                        {
                            m_Receipts[index] = newReceipt;
                        }
                    }
                }
                else
                {
                    // Add new receipt to the list.
                    m_Receipts.Add(newReceipt);
                }
            }
        }

        private void SaveAllReceipts()
        {
            // Overwrites the saved value with the whole current list.
            SaveManager.Instance.Save(GOOGLE_RECEIPTS_KEY, ToJson());
        }

        private string ToJson()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Writes an object with ROOT holding an object whose PURCHASE_RECEIPTS array contains
            // each receipt's JSON in list order. LoadReceipts reads back this same shape.
            stringBuilder.Append("{\n");
            stringBuilder.AppendFormat("\t\"{0}\":\n", ROOT);
            stringBuilder.Append("\t{\n");
            stringBuilder.AppendFormat("\t\t\"{0}\":\n", PURCHASE_RECEIPTS);
            stringBuilder.Append("\t\t[\n");

            if (m_Receipts != null)
            {
                for (int i = 0; i < m_Receipts.Count; i++)
                {
                    GooglePlayPurchaseReceipt receipt = m_Receipts[i];
                    if (receipt != null)
                    {
                        try
                        {
                            string json = receipt.ToJson(INDENT_LENGTH);

                            stringBuilder.Append(json);
                            // A comma follows every entry except the one at the last index of the
                            // list.
                            if (i < m_Receipts.Count - 1)
                            {
                                stringBuilder.Append(",");
                            }
                            stringBuilder.Append("\n");
                        }
                        catch (Exception e)
                        {
                            // A receipt that fails to serialize is logged and left out of the
                            // saved text. The rest are still written.
                            if (e != null && !String.IsNullOrEmpty(e.Message))
                            {
                                UnityEngine.Debug.LogError("Failed serializing receipt: " + e.Message);
                            }
                        }
                    }
                }
            }

            stringBuilder.Append("\t\t]\n");
            stringBuilder.Append("\t}\n");
            stringBuilder.Append("}");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Handles the restore purchases complete event.
        /// </summary>
        private void OnRestoreComplete()
        {
            // Nothing happens without a store controller or product collection. Otherwise every
            // product with a receipt gets an offline receipt merged by transaction ID, and the
            // list is saved once.
            if (m_UnityStoreController != null)
            {
                var productCollection = m_UnityStoreController.products;
                if (productCollection != null)
                {
                    var productHashSet = productCollection.set;
                    foreach (var product in productHashSet)
                    {
                        if (product.hasReceipt)
                        {
                            // Create and restore an offline receipt 
                            var offlineReceipt = CreateOfflinePurchaseReceipt(product);
                            AddReceiptToList(offlineReceipt);
                        }
                    }

                    SaveAllReceipts();
                }
            }
        }

        private GooglePlayPurchaseReceipt CreateOfflinePurchaseReceipt(Product product)
        {
            GooglePlayPurchaseReceipt receipt = null;
            // Returns null for a null product or one without a receipt.
            if ((product != null) && product.hasReceipt)
            {
                ProductDefinition definition = GetProductDefinition(product);
                StoreProduct storeProduct = Store.Instance.GetProduct(definition.storeSpecificId);

                // Create new developer payload
                GooglePlayDeveloperPayload developerPayload = GooglePlayDeveloperPayload.Create(storeProduct.Receipt);

                if (definition != null)
                {
                    // Product ID comes from the definition, purchase date from the matching
                    // StoreProduct's receipt, and transaction ID from the Unity product, with a
                    // newly created developer payload. Expiration date and autoRenew keep their
                    // defaults.
                    receipt = new GooglePlayPurchaseReceipt()
                    {
                        productID = definition.storeSpecificId,
                        purchaseDate = storeProduct.Receipt.PurchaseDate,
                        transactionID = product.transactionID,
                        DeveloperPayload = developerPayload
                    };
                }
            }
            return receipt;
        }

        private ProductDefinition GetProductDefinition(Product product)
        {
            ProductDefinition definition = null;

            if (product != null)
            {
                definition = product.definition;
            }

            return definition;
        }

        private void LoadLocalReceipts()
        {
            LoadReceipts();
            RefreshProductReceipts();
        }

        private void SaveRestoredItems()
        {
            // Unsubscribes itself first so it runs once. It then records receipts for owned
            // products and stores false under FIRST_LAUNCH_KEY so later launches skip this step.
            InitializationSucceeded -= SaveRestoredItems;
            OnRestoreComplete();

            SaveManager.Instance.Save(FIRST_LAUNCH_KEY, false);
        }
        #endregion // Private Methods

    }
} // TelraTia.UnityIAP.Services.Android.GooglePlay
