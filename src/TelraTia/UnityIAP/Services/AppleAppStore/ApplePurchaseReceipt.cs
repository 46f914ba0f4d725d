/*
 * Holds one Apple in-app purchase entry as serializable data: cancellation, original purchase and
 * subscription expiration dates, quantity and original transaction ID, on top of the common
 * PurchaseReceipt fields. Values come either from a store AppleInAppPurchaseReceipt through
 * LoadPurchaseData, which converts dates to local time, or from a debug dictionary through
 * LoadDebugData. They go back out through GetJsonFields and ToString. Dates are kept as
 * SerializableDateTime, and the DateTime properties convert on each access.
 */
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Security;
using TelraTia.UnityIAP.Types;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace TelraTia.UnityIAP.Services.AppleAppStore
{
    [Serializable]
    public class ApplePurchaseReceipt : PurchaseReceipt
    {
        /// <summary>
        /// Key names shared by the debug dictionary read in LoadDebugData and the JSON fields
        /// written in GetJsonFields.
        /// </summary>
        private static class Keys
        {
            public const string CANCELLATION_DATE = "CancellationDate";
            public const string ORIGINAL_PURCHASE_DATE = "OriginalPurchaseDate";
            public const string ORIGINAL_TRANSACTION_ID = "OriginalTransactionIdentifier";
            public const string QUANTITY = "Quantity";
            public const string SUBSCRIPTION_EXPIRATION_DATE = "SubscriptionExpirationDate";
        }

        private static class Defaults
        {
            public const int QUANTITY = 1;

            public const string CANCELLATION_DATE = "";
            public const string ORIGINAL_PURCHASE_DATE = "";
            public const string ORIGINAL_TRANSACTION_ID = "0000000000000000";
            public const string SUBSCRIPTION_EXPIRATION_DATE = "";
            public const string TRANSACTION_ID = "0000000000000000";
        }

        [Header("Store-Specific Receipt Details")]
        [Tooltip("The date and time of the purchase cancellation.")]
        [SerializeField]
        private SerializableDateTime m_CancellationDate = new SerializableDateTime(string.Empty);

        [Tooltip("The date and time of the initial purchase.")]
        [SerializeField]
        private SerializableDateTime m_OriginalPurchaseDate = new SerializableDateTime(string.Empty);

        [Tooltip("The date and time of subscription expiration.")]
        [SerializeField]
        private SerializableDateTime m_SubscriptionExpirationDate = new SerializableDateTime(string.Empty);

        [Tooltip("The quantity purchased.")]
        [SerializeField]
        private int m_Quantity = 1;

        [Tooltip("The identifer of the initial transaction.")]
        [SerializeField]
        private string m_OriginalTransactionIdentifier = "0000000000000000";

        /// <summary>
        /// Each get builds a DateTime from the serialized value, and each set writes into the
        /// existing SerializableDateTime, so the field object itself is not replaced.
        /// </summary>
        public DateTime cancellationDate
        {
            get
            {
                return m_CancellationDate.ToDateTime();
            }
            set
            {
                m_CancellationDate.FromDateTime(value);
            }
        }

        public DateTime originalPurchaseDate
        {
            get
            {
                return m_OriginalPurchaseDate.ToDateTime();
            }
            set
            {
                m_OriginalPurchaseDate.FromDateTime(value);
            }
        }

        public DateTime subscriptionExpirationDate
        {
            get
            {
                return m_SubscriptionExpirationDate.ToDateTime();
            }
            set
            {
                m_SubscriptionExpirationDate.FromDateTime(value);
            }
        }

        public int quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                m_Quantity = value;
            }
        }

        public string originalTransactionIdentifier
        {
            get
            {
                return m_OriginalTransactionIdentifier;
            }
            set
            {
                m_OriginalTransactionIdentifier = value;
            }
        }

        /// <summary>
        /// Splices the Apple fields into the base text. Trailing ')' characters are trimmed from
        /// the base string, the fields are appended after a comma, and one ')' closes it again.
        /// Dates use the yyyy-MM-dd HH:mm:ss pattern.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            string payload = base.ToString();
            payload  = payload.TrimEnd(')');

            builder.AppendFormat("{0}, ", payload);
            builder.AppendFormat("cancellationDate=\"{0}\", ", cancellationDate.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.AppendFormat("originalPurchaseDate=\"{0}\", ", originalPurchaseDate.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.AppendFormat("originalTransactionIdentifier=\"{0}\", ", originalTransactionIdentifier);
            builder.AppendFormat("quantity={0}, ", quantity);
            builder.AppendFormat("subscriptionExpirationDate=\"{0}\"", subscriptionExpirationDate.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.Append(")");

            return builder.ToString();
        }

        /// <summary>
        /// Each date is parsed with the same pattern ToString prints. A missing transaction ID or
        /// quantity falls back to Defaults, so quantity becomes 1. A null dictionary leaves these
        /// fields unchanged after the base load.
        /// </summary>
        public override void LoadDebugData(IDictionary dictionary)
        {
            base.LoadDebugData(dictionary);

            if (dictionary != null)
            {
                string cancellationDate = dictionary.GetValue(Keys.CANCELLATION_DATE, string.Empty);
                m_CancellationDate.Parse(cancellationDate, "yyyy-MM-dd HH:mm:ss");

                string originalPurchaseDate = dictionary.GetValue(Keys.ORIGINAL_PURCHASE_DATE, string.Empty);
                m_OriginalPurchaseDate.Parse(originalPurchaseDate, "yyyy-MM-dd HH:mm:ss");

                string subscriptionExpirationDate = dictionary.GetValue(Keys.SUBSCRIPTION_EXPIRATION_DATE, string.Empty);
                m_SubscriptionExpirationDate.Parse(subscriptionExpirationDate, "yyyy-MM-dd HH:mm:ss");

                m_OriginalTransactionIdentifier = dictionary.GetValue(Keys.ORIGINAL_TRANSACTION_ID, Defaults.ORIGINAL_TRANSACTION_ID);
                m_Quantity = dictionary.GetValue(Keys.QUANTITY, Defaults.QUANTITY);
            }
        }

        /// <summary>
        /// Only an AppleInAppPurchaseReceipt fills the Apple fields; any other receipt type gets
        /// only the base load. purchaseDate is overwritten here with the payload's value converted
        /// to local time.
        /// </summary>
        public override void LoadPurchaseData(IPurchaseReceipt receipt, Product product)
        {
            base.LoadPurchaseData(receipt, product);

            AppleInAppPurchaseReceipt payload = receipt as AppleInAppPurchaseReceipt;

            if (payload != null)
            {
                cancellationDate = GetDateTime(payload.cancellationDate);
                originalPurchaseDate = payload.originalPurchaseDate.ToLocalTime();
                originalTransactionIdentifier = payload.originalTransactionIdentifier;
                quantity = payload.quantity;
                purchaseDate = payload.purchaseDate.ToLocalTime();
                subscriptionExpirationDate = payload.subscriptionExpirationDate.ToLocalTime();
            }
        }

        /// <summary>
        /// A year-1 value such as default(DateTime) is returned unconverted. Converting it in a
        /// zone ahead of UTC, say UTC+2, would give two hours past DateTime.MinValue, which no
        /// longer equals default and would make IsPurchaseCancelled report a cancellation.
        /// </summary>
        private DateTime GetDateTime(DateTime input)
        {
            return input.Year == 1 ? input : input.ToLocalTime();
        }

        /// <summary>
        /// Text values are stored already wrapped in double quotes, while quantity is added as a
        /// plain int, so each entry carries its JSON literal form. IDictionary.Add throws on an
        /// existing key, so these keys must not repeat any the base fields use.
        /// </summary>
        protected override IDictionary<string, object> GetJsonFields()
        {
            IDictionary<string, object> fields = base.GetJsonFields();

            fields.Add(Keys.CANCELLATION_DATE, string.Format("\"{0}\"", m_CancellationDate));
            fields.Add(Keys.ORIGINAL_PURCHASE_DATE, string.Format("\"{0}\"", m_OriginalPurchaseDate));
            fields.Add(Keys.ORIGINAL_TRANSACTION_ID, string.Format("\"{0}\"", m_OriginalTransactionIdentifier));
            fields.Add(Keys.QUANTITY, m_Quantity);
            fields.Add(Keys.SUBSCRIPTION_EXPIRATION_DATE, string.Format("\"{0}\"", m_SubscriptionExpirationDate));

            return fields;
        }
    }
}
