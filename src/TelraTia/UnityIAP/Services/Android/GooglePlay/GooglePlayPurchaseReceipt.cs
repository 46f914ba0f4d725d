using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using TelraTia.Extensions;
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Security;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
    /// <summary>
    /// Specific class included item details
    /// </summary>
    [System.Serializable]
    public class GooglePlayPurchaseReceipt : PurchaseReceipt
    {
        #region Defaults
        private static class Defaults
        {
            public const GooglePurchaseState PURCHASE_STATE = GooglePurchaseState.Purchased;
            public const IDictionary DEVELOPER_PAYLOAD = null;
            public const bool AUTO_RENEWING = false;
            public const string ORDER_ID = "";
            public const string PACKAGE_NAME = "";
            public const string PRODUCT_ID = "";
            public const string PURCHASE_TIME = "";
            public const string PURCHASE_TOKEN = "";
            public const string TYPE = "";
        }
        #endregion // Defaults

        #region Keys
        public static class Keys
        {
            public const string AUTO_RENEWING = "autoRenewing";
            public const string DEVELOPER_PAYLOAD = "developerPayload";
            public const string EXPIRATION_DATE = "expirationDate";
            public const string ORDER_ID = "orderId";
            public const string PACKAGE_NAME = "packageName";
            public const string PRODUCT_ID = "ProductID";
            public const string PURCHASE_STATE = "purchaseState";
            public const string PURCHASE_TIME = "purchaseTime";
            public const string PURCHASE_TOKEN = "purchaseToken";
            public const string PURCHASE_DATE = "PurchaseDate";
            public const string TRANSACTION_ID = "TransactionID";
            public const string TYPE = "type";
        }

        #endregion // Keys

        #region Properties
        /// <summary>
        /// Gets the developer payload.
        /// </summary>
        /// <value>The developer payload.</value>
        public GooglePlayDeveloperPayload DeveloperPayload
        {
            get { return m_DeveloperPayload; }
            internal set { m_DeveloperPayload = value; }
        }

        public sPayloadData PayloadData
        {
            get { return m_PayloadData; }
        }

        /// <summary>
        /// Gets or sets the purchase state of the order.
        /// </summary>
        public GooglePurchaseState purchaseState
        {
            get { return m_PurchaseState; }
            set { m_PurchaseState = value; }
        }

        /// <summary>
        /// Gets or sets the name of the application package from which the purchase originated.
        /// </summary>
        public string packageName
        {
            get { return m_PackageName; }
            set { m_PackageName = value; }
        }

        /// <summary>
        /// Gets or sets the token that identifies this purchase.
        /// </summary>
        public string purchaseToken
        {
            get { return m_PurchaseToken; }
            set { m_PurchaseToken = value; }
        }

        /// <summary>
        /// Gets or sets whether this subscription renews automatically.
        /// </summary>
        public bool autoRenew
        {
            get { return m_AutoRenew; }
            set { m_AutoRenew = value; }
        }

        /// <summary>
        /// Gets or sets the date of expiration of this subscription.
        /// </summary>
        public System.DateTime expirationDate
        {
            get { return m_ExpirationDate; }
            set { m_ExpirationDate = value; }
        }
        #endregion // Properties

        #region Private Variables
        /// <summary>
        /// The purchase state of the order. 
        /// Possible values are 0 (purchased), 1 (canceled), or 2 (refunded). 
        /// </summary>
        [Header("Store-Specific Receipt Details")]
        [Tooltip("The purchase state of the order (i.e., \"Cancelled\", \"Purchased\", \"Refunded\").")]
        [SerializeField]
        private GooglePurchaseState m_PurchaseState = GooglePurchaseState.Purchased;

        /// <summary>
        /// The name of the application package from which the purchase originated.
        /// </summary>
        [SerializeField]
        [Tooltip("The name of the application package from which the purchase originated.")]
        private string m_PackageName = string.Empty;

        /// <summary>
        /// The purchase token generated to identify this purchase.
        /// </summary>
        [SerializeField]
        [Tooltip("A token that uniquely identifies a purchase for a given item and user pair.")]
        private string m_PurchaseToken = string.Empty;

        /// <summary>
        /// Indicates whether this Subscription automatically renews on next expiration
        /// </summary>
        [SerializeField]
        [Tooltip("State of Auto Renew for Subscriptions")]
        private bool m_AutoRenew = false;

        /// <summary>
        /// Any additional developer information associated with the purchase.
        /// </summary>
        [SerializeField]
        [Tooltip("Any additional developer information to associate with the purchase.")]
        private GooglePlayDeveloperPayload m_DeveloperPayload = new GooglePlayDeveloperPayload();

        /// <summary>
        /// The date of expiration of this subscription, given its duration
        /// </summary>
        [SerializeField]
        [Tooltip("Date of expiration for Subscriptions")]
        private System.DateTime m_ExpirationDate = new System.DateTime();

        private sPayloadData m_PayloadData;
        #endregion // Private Variables

        /// <summary>
        /// Outputs this instance as a string, appending the store-specific receipt details to the base receipt's output.
        /// </summary>
        /// <returns>A string representation of this class.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            var baseResult = base.ToString();
            baseResult = baseResult.TrimEnd(')');

            stringBuilder.AppendFormat("{0}, ", baseResult);
            stringBuilder.AppendFormat("autoRenew=\"{0}\", ", autoRenew);
            stringBuilder.AppendFormat("DeveloperPayload={0}, ", DeveloperPayload);
            stringBuilder.AppendFormat("expirationDate=\"{0}\", ", expirationDate);
            stringBuilder.AppendFormat("purchaseState=\"{0}\", ", purchaseState);
            stringBuilder.AppendFormat("packageName=\"{0}\", ", packageName);
            stringBuilder.AppendFormat("purchaseToken=\"{0}\"", purchaseToken);
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Given a key-value-pair collection of object values, populates the receipt's debug data.
        /// </summary>
        /// <param name="dictionary">A key-value-pair collection of object values.</param>
        public override void LoadDebugData(IDictionary dictionary)
        {
            base.LoadDebugData(dictionary);

            if (dictionary != null)
            {
                // Google Store-Specific Receipt Data
                m_PurchaseState = dictionary.GetValue(Keys.PURCHASE_STATE, Defaults.PURCHASE_STATE);
                m_PackageName = dictionary.GetValue(Keys.PACKAGE_NAME, Defaults.PACKAGE_NAME);
                m_PurchaseToken = dictionary.GetValue(Keys.PURCHASE_TOKEN, Defaults.PURCHASE_TOKEN);

                var developerPayloadData = dictionary.GetValue<Hashtable>(Keys.DEVELOPER_PAYLOAD, null);

                if (m_DeveloperPayload != null && developerPayloadData != null)
                {
                    m_DeveloperPayload.Load(developerPayloadData);
                }
            }
        }

        /// <summary>
        /// Loads relevant purchase data from a store receipt.
        /// </summary>
        /// <param name="receipt">Receipt.</param>
        public override void LoadPurchaseData(IPurchaseReceipt receipt, UnityEngine.Purchasing.Product product)
        {
            // Set Base Receipt Data (common to many of the supported purchasing stores).
            base.LoadPurchaseData(receipt, product);

            // Extract the Receipt Contents
            // Set relevant Google Receipt data
            var googleReceipt = (receipt as GooglePlayReceipt);

            if (googleReceipt != null)
            {
                purchaseState = googleReceipt.purchaseState;
                packageName = googleReceipt.packageName;
                purchaseToken = googleReceipt.purchaseToken;

                if (m_DeveloperPayload != null)
                {
                    UnifiedReceipt unityChannelReceipt = CreateUnifiedReceipt(product);
                    if (unityChannelReceipt != null)
                    {
                        string payload = unityChannelReceipt.Payload;
                        var payloadJson = (Dictionary<string, object>)MiniJson.JsonDecode(payload);

                        if (product.definition.type == UnityEngine.Purchasing.ProductType.Subscription && payloadJson.ContainsKey("json"))
                        {
                            var subParser = (Dictionary<string, object>)MiniJson.JsonDecode((string)payloadJson["json"]);
                            if (subParser.ContainsKey("autoRenewing"))
                            {
                                m_AutoRenew = (bool)subParser["autoRenewing"];
                            }
                        }

                        if (!string.IsNullOrEmpty(payload))
                        {
                            m_PayloadData = JsonUtility.FromJson<sPayloadData>(payload);
                        }
                    }

                    // The Developer Payload should be uniform throughout
                    m_DeveloperPayload.Load(unityChannelReceipt);

                    // Set expiration if it's subscription type
                    if (product.definition.type == UnityEngine.Purchasing.ProductType.Subscription)
                    {
                        this.m_ExpirationDate = CalculateExpirationDate(product.definition.storeSpecificId, m_DeveloperPayload);
                    }
                }
            }

            var playReceipt = (receipt as GooglePlayPurchaseReceipt);
            if (playReceipt != null)
            {
                m_DeveloperPayload = playReceipt.DeveloperPayload;
                m_PackageName = playReceipt.packageName;
                m_PurchaseState = playReceipt.purchaseState;
                m_PurchaseToken = playReceipt.purchaseToken;
            }
        }

        /// <summary>
        /// Calculates the date of expiration of the item
        /// </summary>
        /// <returns>The date of expiration.</returns>
        /// <param name="productID">The purchasable item's product Id.</param>
        /// <param name="payload">The reciept Payload.</param>
        public System.DateTime CalculateExpirationDate(string productID, GooglePlayDeveloperPayload payload)
        {
            System.DateTime expirationDate = new System.DateTime();

            StoreProduct product = Store.Instance.GetProduct(productID);
            System.TimeSpan duration = System.TimeSpan.MinValue;
            if ((product != null) && (product is SubscriptionStoreProduct))
            {
                duration = (product as SubscriptionStoreProduct).Duration;
                System.TimeSpan period = duration;
                if (duration > System.TimeSpan.MinValue)
                {
                    if (payload != null)
                    {
                        if (payload.OriginalPurchaseDate > new System.DateTime())
                        {
                            expirationDate = payload.OriginalPurchaseDate;
                        }
                        else
                        {
                            return expirationDate.Add(duration);
                        }

                        while (expirationDate.Add(duration).AddDays(1) < Utilities.ValidatedTime.LocalTime)
                        {
                            duration = duration.Add(period);
                        }
                    }
                }
            }

            return expirationDate.Add(duration);
        }

        /// <summary>
        /// Given a key-value-pair collection of object values, populates the receipt's purchase data.
        /// </summary>
        /// <param name="hashtable">A key-value-pair collection of object values.</param>
        public void LoadPurchaseData(Hashtable hashtable)
        {
            if (hashtable != null)
            {
                m_ProductID = hashtable.GetValue(Keys.PRODUCT_ID, m_ProductID);
                var purchaseDate = hashtable.GetValue(Keys.PURCHASE_DATE, string.Empty);
                m_PurchaseDate.Parse(purchaseDate, @"yyyy-MM-dd HH:mm:ss");
                m_TransactionID = hashtable.GetValue(Keys.TRANSACTION_ID, m_TransactionID);
                m_PurchaseToken = hashtable.GetValue(Keys.PURCHASE_TOKEN, m_PurchaseToken);
                m_PurchaseState = hashtable.GetValue(Keys.PURCHASE_STATE, m_PurchaseState);
                m_PackageName = hashtable.GetValue(Keys.PACKAGE_NAME, m_PackageName);
                m_ExpirationDate = System.DateTime.Parse(hashtable.GetValue(Keys.EXPIRATION_DATE, m_ExpirationDate.ToString("yyyy-MM-dd HH:mm:ss")));
                m_AutoRenew = hashtable.GetValue(Keys.AUTO_RENEWING, m_AutoRenew);
                m_DeveloperPayload = new GooglePlayDeveloperPayload(hashtable.GetValue(Keys.DEVELOPER_PAYLOAD, new Hashtable()));
            }
        }

        #region IJsonSerializable
        /// <summary>
        /// Gets an IDictionary of String objects containing variables appropriate for JSON serialization.
        /// </summary>
        /// <returns>An IDictionary of String objects.</returns>
        protected override IDictionary<string, object> GetJsonFields()
        {
            var jsonData = base.GetJsonFields();

            jsonData.Add(Keys.AUTO_RENEWING, string.Format("\"{0}\"", m_AutoRenew));
            jsonData.Add(Keys.DEVELOPER_PAYLOAD, m_DeveloperPayload.ToJson());
            jsonData.Add(Keys.EXPIRATION_DATE, string.Format("\"{0}\"", m_ExpirationDate.ToString("yyyy-MM-dd HH:mm:ss")));
            jsonData.Add(Keys.PACKAGE_NAME, string.Format("\"{0}\"", m_PackageName));
            jsonData.Add(Keys.PURCHASE_STATE, string.Format("\"{0}\"", m_PurchaseState));
            jsonData.Add(Keys.PURCHASE_TOKEN, string.Format("\"{0}\"", m_PurchaseToken));

            return jsonData;
        }
        #endregion // IJsonSerializable

        public struct sPayloadData
        {
            public string json;
            public string signature;
        }
    } // GooglePlayPurchaseReceipt
} // TelraTia.UnityIAP.Services.Android.GooglePlay
