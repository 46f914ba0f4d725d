// Stand-in for the store's billing service behind Unity IAP (Google Play; not available here). It answers unpaid:
// Initialize hands the configured products back (the same Product instances, with metadata and no receipt), every
// purchase fails as declined, restore finds nothing, and the validators refuse every receipt.
// Host-only API (nothing in src calls it): PaymentsAccepted switches it to paid, and only tests may set it; then
// a purchase is charged, the store signs a Google Play receipt for it and remembers what the user owns, as the
// real store does. Reset forgets everything and goes back to unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class StandInBilling
    {
        private const string CURRENCY_CODE = "USD";
        private const decimal PRICE = 1.99m;

        // What the user owns, by store-specific ID: the receipt, and whether the app confirmed the transaction.
        private static readonly Dictionary<string, KeyValuePair<string, bool>> s_Owned = new Dictionary<string, KeyValuePair<string, bool>>();
        /// <summary>
        /// This secret and the owned list live only as long as the process, so after a restart
        /// ownership is forgotten and earlier receipts fail IsSigned, whereas Google Play keeps
        /// purchases on the account and signs receipts with a fixed RSA key.
        /// </summary>
        private static readonly byte[] s_SigningSecret = RandomNumberGenerator.GetBytes(32);
        private static StandInBillingDispatcher s_Dispatcher;
        private static int s_TransactionCount;

        // The test-only switch: false (unpaid) unless a test sets it.
        public static bool PaymentsAccepted { get; set; }

        public static void Reset()
        {
            PaymentsAccepted = false;
            s_Owned.Clear();
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller controller = new Controller(listener, builder.configuration);
            controller.Add(builder.products);
            Dispatch(() =>
            {
                listener.OnInitialized(controller, new StandInStoreExtensions());
                controller.RedeliverUnconfirmed();
            });
        }

        internal static void Dispatch(Action action)
        {
            if (s_Dispatcher == null)
            {
                GameObject host = new GameObject("UnityPurchasing");
                host.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(host);
                s_Dispatcher = host.AddComponent<StandInBillingDispatcher>();
            }
            s_Dispatcher.m_Pending.Enqueue(action);
        }

        internal static bool IsSigned(string json, string signature, string publicKey)
        {
            return json != null && signature != null && signature == Sign(json, publicKey);
        }

        private static string Sign(string json, string publicKey)
        {
            using (HMACSHA256 hmac = new HMACSHA256(s_SigningSecret))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(publicKey + "\n" + json)));
            }
        }

        private static string CreateReceipt(Product product, string payload, string publicKey, out string transactionID)
        {
            s_TransactionCount++;
            // Order IDs come from a per-process counter in a fixed pattern, while Google Play
            // assigns its own order IDs.
            transactionID = string.Format(CultureInfo.InvariantCulture, "GPA.0000-0000-0000-{0:00000}", s_TransactionCount);
            string developerPayload = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "developerPayload", Convert.ToBase64String(Encoding.UTF8.GetBytes(payload ?? string.Empty)) },
                { "is_free_trial", false }
            });
            Dictionary<string, object> purchase = new Dictionary<string, object>
            {
                { "orderId", transactionID },
                { "packageName", Application.identifier },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") },
                { "developerPayload", developerPayload }
            };
            if (product.definition.type == ProductType.Subscription)
            {
                purchase.Add("autoRenewing", true);
            }
            string json = JsonSerializer.Serialize(purchase);
            // The app's public key enters the signature as text, so with no key configured the
            // receipt is signed for an empty key and CrossPlatformValidator refuses it, unlike
            // Google Play, whose signature does not depend on the key the app configured.
            string googlePayload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", Sign(json, publicKey ?? string.Empty) } });
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", transactionID }, { "Payload", googlePayload } });
        }

        private class Controller : IStoreController
        {
            private readonly IStoreListener m_Listener;
            private readonly StandInStoreConfiguration m_Configuration;
            private readonly ProductCollection m_Products = new ProductCollection();
            private Product m_InFlight;

            public Controller(IStoreListener listener, StandInStoreConfiguration configuration)
            {
                m_Listener = listener;
                m_Configuration = configuration;
            }

            public ProductCollection products
            {
                get { return m_Products; }
            }

            public void Add(IEnumerable<ProductDefinition> definitions)
            {
                foreach (ProductDefinition definition in definitions)
                {
                    if (definition.enabled && m_Products.WithID(definition.id) == null)
                    {
                        // Every product gets the same 1.99 USD price, its ID as title and an empty
                        // description, where the real store supplies the localized metadata set up
                        // for each product.
                        string price = "$" + PRICE.ToString("0.00", CultureInfo.InvariantCulture);
                        Product product = new Product(definition, new ProductMetadata(price, definition.id, string.Empty, CURRENCY_CODE, PRICE));
                        KeyValuePair<string, bool> owned;
                        if (s_Owned.TryGetValue(definition.storeSpecificId, out owned))
                        {
                            product.receipt = owned.Key;
                            product.transactionID = (string)((Dictionary<string, object>)MiniJson.JsonDecode(owned.Key))["TransactionID"];
                        }
                        m_Products.Add(product);
                    }
                }
            }

            // Transactions the app left pending in an earlier session come back after initialization.
            public void RedeliverUnconfirmed()
            {
                foreach (Product product in m_Products.all)
                {
                    KeyValuePair<string, bool> owned;
                    if (s_Owned.TryGetValue(product.definition.storeSpecificId, out owned) && !owned.Value)
                    {
                        Deliver(product);
                    }
                }
            }

            public void InitiatePurchase(Product product)
            {
                InitiatePurchase(product, null);
            }

            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null || !m_Products.set.Contains(product))
                {
                    Dispatch(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (m_InFlight != null)
                {
                    Dispatch(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                m_InFlight = product;
                Dispatch(() => Charge(product, payload));
            }

            public void ConfirmPendingPurchase(Product product)
            {
                KeyValuePair<string, bool> owned;
                if (product != null && s_Owned.TryGetValue(product.definition.storeSpecificId, out owned) && !owned.Value)
                {
                    Finish(product);
                }
            }

            public void FetchAdditionalProducts(HashSet<ProductDefinition> definitions, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                if (definitions != null)
                {
                    Add(definitions);
                }
                Dispatch(() => { if (successCallback != null) { successCallback(); } });
            }

            private void Charge(Product product, string payload)
            {
                m_InFlight = null;
                if (!PaymentsAccepted)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else if (s_Owned.ContainsKey(product.definition.storeSpecificId))
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
                }
                else
                {
                    string transactionID;
                    product.receipt = CreateReceipt(product, payload, m_Configuration.m_PublicKey, out transactionID);
                    product.transactionID = transactionID;
                    s_Owned[product.definition.storeSpecificId] = new KeyValuePair<string, bool>(product.receipt, false);
                    Deliver(product);
                }
            }

            private void Deliver(Product product)
            {
                if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    Finish(product);
                }
            }

            // A confirmed consumable is used up; anything else stays owned.
            private static void Finish(Product product)
            {
                string id = product.definition.storeSpecificId;
                if (product.definition.type == ProductType.Consumable)
                {
                    s_Owned.Remove(id);
                }
                else
                {
                    s_Owned[id] = new KeyValuePair<string, bool>(s_Owned[id].Key, true);
                }
            }
        }
    }
}
