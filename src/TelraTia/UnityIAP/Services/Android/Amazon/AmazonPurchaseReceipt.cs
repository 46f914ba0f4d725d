using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Security;
using TelraTia.UnityIAP.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
    /// <summary>
    /// Contains validation info for an individual Amazon purchase receipt.
    /// </summary>
    [Serializable]
	public class AmazonPurchaseReceipt : PurchaseReceipt
	{
		#region Receipt Fields

		/// <summary>
		/// Gets or sets the date and time of the purchase cancellation (as a refund).
		/// </summary>
		/// <value>The date and time of the purchase cancellation.</value>
		public DateTime cancellationDate
        {
            get { return m_CancellationDate.ToDateTime(); }
            set { m_CancellationDate.FromDateTime(value); }
        }

		/// <summary>
		/// Gets or sets the date and time of the initial purchase.
		/// </summary>
		/// <value>The date and time of the initial purchase.</value>
		public DateTime originalPurchaseDate
        {
            get { return m_OriginalPurchaseDate.ToDateTime(); }
            set { m_OriginalPurchaseDate.FromDateTime(value); }
        }

		/// <summary>
		/// Gets or sets the date and time of subscription expiration.
		/// </summary>
		/// <value>The subscription expiration date.</value>
		public DateTime subscriptionExpirationDate {
            get { return m_SubscriptionExpirationDate.ToDateTime(); }
            set { m_SubscriptionExpirationDate.FromDateTime(value); }
        }

		#endregion


		#region Backing Fields

		[Header("Store-Specific Receipt Details")]

        [Tooltip("The date and time of the purchase cancellation.")]
        [SerializeField] private SerializableDateTime m_CancellationDate = new SerializableDateTime(string.Empty);

        [Tooltip("The date and time of the initial purchase.")]
        [SerializeField] private SerializableDateTime m_OriginalPurchaseDate = new SerializableDateTime(string.Empty);

        [Tooltip("The date and time of subscription expiration.")]
        [SerializeField] private SerializableDateTime m_SubscriptionExpirationDate = new SerializableDateTime(string.Empty);

        private bool m_IsSandbox;
        private string m_ReceiptID;
        private string m_UserID;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the product is a sandbox.
		/// </summary>
		/// <value><c>true</c> if the product is a sandbox; otherwise, <c>false</c>.</value>
		public bool IsSandbox { get { return m_IsSandbox; } }

		/// <summary>
		/// Gets or sets the receipt identifier.
		/// </summary>
		/// <value>The receipt identifier.</value>
		public string ReceiptID {
            get { return m_ReceiptID; }
            set { m_ReceiptID = value; }
        }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>The user identifier.</value>
		public string UserID {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

		#endregion


		#region Public Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="AmazonPurchaseReceipt"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="AmazonPurchaseReceipt"/>.</returns>
		public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            var baseString = base.ToString();
            builder.Append(baseString);
            builder.Length--;
            builder.AppendFormat(", {0}={1}", Keys.IS_SANDBOX, this.m_IsSandbox);
            builder.AppendFormat(", {0}=\"{1}\"", Keys.RECEIPT_ID, this.m_ReceiptID);
            builder.AppendFormat(", {0}=\"{1}\"", Keys.USER_ID, this.m_UserID);
            builder.Append(")");
            return builder.ToString();
        }

		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Gets the JSON formatted object members.
		/// </summary>
		/// <returns>The JSON formatted object members.</returns>
		protected override IDictionary<string, object> GetJsonFields()
        {
			var jsonFields = base.GetJsonFields();
			jsonFields.Add(Keys.IS_SANDBOX, string.Format("\"{0}\"", m_IsSandbox));
			jsonFields.Add(Keys.RECEIPT_ID, string.Format("\"{0}\"", m_ReceiptID));
			jsonFields.Add(Keys.USER_ID, string.Format("\"{0}\"", m_UserID));
			jsonFields.Add(Keys.ORIGINAL_PURCHASE_DATE, string.Format("\"{0}\"", m_OriginalPurchaseDate));
			jsonFields.Add(Keys.SUBSCRIPTION_EXPIRATION_DATE, string.Format("\"{0}\"", m_SubscriptionExpirationDate));

			return jsonFields;
		}

		public override void LoadPurchaseData(IPurchaseReceipt receipt, Product product)
		{
			base.LoadPurchaseData(receipt, product);

			UnifiedReceipt unifiedReceipt = CreateUnifiedReceipt(product);
			if (unifiedReceipt != null)
			{
				var payload = unifiedReceipt.Payload;
                if (!string.IsNullOrEmpty(payload))
                {
                    var hashtable = payload.hashtableFromJson();
                    if (hashtable != null)
                    {
                        this.m_IsSandbox = hashtable.GetValue(Keys.IS_SANDBOX, false);
                        this.m_ReceiptID = hashtable.GetValue(Keys.RECEIPT_ID, null as string);
                        this.m_UserID = hashtable.GetValue(Keys.USER_ID, null as string);
                    }
                }
			}
		}

		#endregion

		public void LoadPurchaseData(Hashtable hashtable)
        {
            if (hashtable != null)
            {
                this.m_ProductID = hashtable.GetValue(Keys.PRODUCT_ID, this.m_ProductID);
                string prodDateString = hashtable.GetValue(Keys.PURCHASE_DATE, string.Empty);
                m_PurchaseDate.Parse(prodDateString, "yyyy-MM-dd HH:mm:ss");

                string origDateString = hashtable.GetValue(Keys.ORIGINAL_PURCHASE_DATE, string.Empty);
                m_OriginalPurchaseDate.Parse(origDateString, "yyyy-MM-dd HH:mm:ss");

                string expireDateString = hashtable.GetValue(Keys.SUBSCRIPTION_EXPIRATION_DATE, string.Empty);
                m_SubscriptionExpirationDate.Parse(expireDateString, "yyyy-MM-dd HH:mm:ss");

                this.m_IsSandbox = hashtable.GetValue(Keys.IS_SANDBOX, this.m_IsSandbox);
                this.m_ReceiptID = hashtable.GetValue(Keys.RECEIPT_ID, this.m_ReceiptID);
                this.m_UserID = hashtable.GetValue(Keys.USER_ID, this.m_UserID);
			}
        }


		#region Key and Value Defaults

		private static class Defaults
		{
            public const string CANCELLATION_DATE = "";
            public const string ORIGINAL_PURCHASE_DATE = "";
            public const string SUBSCRIPTION_EXPIRATION_DATE = "";
		}

		private static class Keys
		{
            public const string IS_SANDBOX = "isSandbox";
            public const string RECEIPT_ID = "receiptId";
            public const string USER_ID = "userId";
            public const string PRODUCT_ID = "ProductID";
            public const string PURCHASE_DATE = "PurchaseDate";
            public const string ORIGINAL_PURCHASE_DATE = "OriginalPurchaseDate";
            public const string SUBSCRIPTION_EXPIRATION_DATE = "SubscriptionExpirationDate";
		}

		#endregion

	}	// Class AmazonPurchaseReceipt
}	// Namespace
