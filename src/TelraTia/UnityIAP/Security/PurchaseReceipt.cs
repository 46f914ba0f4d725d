using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using TelraTia.UnityIAP.Extensions;


namespace TelraTia.UnityIAP.Security
{
	/// <summary>
	/// Generic purchase receipt that can be consumed in a store-agnostic manner. This also supports debugging
	/// by loading receipt data from a dictionary.
	/// </summary>
	[Serializable]
	public abstract class PurchaseReceipt : IPurchaseReceipt
	{
        public static readonly string[] ALTERNATE_TIMESTAMP_FORMATS = new string[]
        {
			"yyyy-MM-dd HH:mm:ss",
			"yyyy/MM/dd HH:mm:ss",
			"MM/dd/yyyy HH:mm:ss"
        };

		#region Receipt Fields

		/// <summary>
		/// Gets the receipt as a <see cref="UnifiedReceipt"/> object.
		/// </summary>
		/// <value>The receipt as a <see cref="UnifiedReceipt"/> object.</value>
		public UnifiedReceipt UnifiedReceipt { get { return m_UnifiedReceipt; } }

		/// <summary>
		/// Gets or sets the date and time of the most recent purchase.
		/// </summary>
		/// <value>The date and time of the most recent purchase.</value>
		public DateTime purchaseDate
        {
            get { return m_PurchaseDate.ToDateTime(); }
            set { m_PurchaseDate.FromDateTime(value); }
        }

        /// <summary>
        /// Gets or sets the identifier of the product to which this receipt belongs.
        /// </summary>
        /// <value>The identifier of the product to which this receipt belongs.</value>
        public string productID
        {
            get { return m_ProductID; }
            set { m_ProductID = value; }
        }

		/// <summary>
		/// Gets or sets the identifer of the most recent transaction.
		/// </summary>
		/// <value>The identifier of the most recent transaction.</value>
		public string transactionID
        {
            get { return m_TransactionID; }
            set { m_TransactionID = value; }
        }

		#endregion


		#region Backing Fields

		[Header("Receipt Details")]

        [Tooltip("The identifier of the product to which this receipt belongs.")]
        [SerializeField] protected string m_ProductID = string.Empty;

        [Tooltip("The date and time of the most recent purchase.")]
		[SerializeField] protected SerializableDateTime m_PurchaseDate = new SerializableDateTime(string.Empty);

		[Tooltip("The identifer of the most recent transaction.")]
		[SerializeField] protected string m_TransactionID = string.Empty;

		[GalvaDex]
        [Tooltip("The receipt data in Unity's \"UnifiedReceipt\" format.")]
        [SerializeField] protected UnifiedReceipt m_UnifiedReceipt = new UnifiedReceipt();

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="PurchaseReceipt"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="PurchaseReceipt"/>.</returns>
		public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Type type = this.GetType();
            builder.AppendFormat("{0} ", type.Name);
            builder.Append("(");
            builder.AppendFormat("productID=\"{0}\", ", this.productID);
            builder.AppendFormat("purchaseDate=\"{0}\", ", this.purchaseDate.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.AppendFormat("transactionID=\"{0}\"", this.transactionID);
            builder.Append(")");
            return builder.ToString();
        }

		/// <summary>
		/// Creates a <see cref="UnifiedReceipt"/> for the specified <see cref="Product"/>.
		/// </summary>
		/// <returns>A <see cref="UnifiedReceipt"/> for the specified <see cref="Product"/>.</returns>
		/// <param name="product">The <see cref="Product"/> containing the receipt info.</param>
		public static UnifiedReceipt CreateUnifiedReceipt(Product product)
        {
            UnifiedReceipt unifiedReceipt = null;
            if (product != null && product.hasReceipt)
            {
                unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(product.receipt);
            }
            if (unifiedReceipt == null)
            {
                unifiedReceipt = new UnifiedReceipt();
            }
            return unifiedReceipt;
        }

		/// <summary>
		/// Loads debug receipt data from the specified <see cref="IDictionary"/> instance.
		/// </summary>
		/// <param name="dictionary">The <see cref="IDictionary"/> that contains the debug receipt data.</param>
		public virtual void LoadDebugData(IDictionary dictionary)
        {
            if (dictionary != null)
            {
                this.m_ProductID = dictionary.GetValue(Keys.PRODUCT_ID, this.m_ProductID);
                this.m_TransactionID = dictionary.GetValue(Keys.TRANSACTION_ID, this.m_TransactionID);
                string dateTimeString = dictionary.GetValue(Keys.PURCHASE_DATE, string.Empty);

                this.m_PurchaseDate.Parse(dateTimeString, ALTERNATE_TIMESTAMP_FORMATS);
			}
        }

		/// <summary>
		/// Loads the final purchase data from the specified <see cref="IPurchaseReceipt"/> and <see cref="Product"/>.
		/// </summary>
		/// <param name="receipt">The <see cref="IPurchaseReceipt"/> that contains the purchase data.</param>
		/// <param name="product">The <see cref="Product"/> to which the receipt belongs.</param>
		public virtual void LoadPurchaseData(IPurchaseReceipt receipt, Product product)
        {
            if (product != null)
            {
                this.m_UnifiedReceipt = CreateUnifiedReceipt(product);
            }
            if (receipt != null)
            {
                this.purchaseDate = receipt.purchaseDate;
                this.productID = receipt.productID;
                this.transactionID = receipt.transactionID;
            }
        }

		/// <summary>
		/// Serializes the <see cref="IPurchaseReceipt"/> to a JSON-formatted string.
		/// </summary>
		/// <param name="indentLength">The number of tabs to add as indentation.</param>
		public string ToJson(int indentLength = 0)
        {
            StringBuilder builder = new StringBuilder();
            string indent = new string('\t', indentLength);
            builder.AppendFormat("{0}{{\n", indent);

            var jsonFields = this.GetJsonFields();
            foreach (var field in jsonFields) {
                builder.AppendFormat("{0}\t\"{1}\": {2},\n",
                    indent,
                    field.Key,
                    field.Value);
            }
            var encodedString = builder.ToString();

            encodedString = encodedString.Trim(new char[] { '\n', ',' });
            encodedString = string.Format("{0}\n{1}}}",
                encodedString,
                indent);
            return encodedString;
        }

		/// <summary>
		/// Gets the JSON object members for this instance.
		/// </summary>
		/// <returns>The JSON object members for this instance.</returns>
		protected virtual IDictionary<string, object> GetJsonFields()
        {
			var jsonFields = new Dictionary<string, object>();
			jsonFields.Add(Keys.PRODUCT_ID, string.Format("\"{0}\"", m_ProductID));
			jsonFields.Add(Keys.TRANSACTION_ID, string.Format("\"{0}\"", m_TransactionID));
			jsonFields.Add(Keys.PURCHASE_DATE, string.Format("\"{0}\"", m_PurchaseDate));

			return jsonFields;
		}

		#endregion


		#region Key and Value Defaults

		private static class Defaults
		{
            public const string PRODUCT_ID = "";
            public const string PURCHASE_DATE = "";
			public const string TRANSACTION_ID = "";
		}

		private static class Keys
		{
            public const string PRODUCT_ID = "ProductID";
            public const string PURCHASE_DATE = "PurchaseDate";
            public const string TRANSACTION_ID = "TransactionID";
		}

		#endregion

	}	// Class PurchaseReceipt
}	// Namespace
