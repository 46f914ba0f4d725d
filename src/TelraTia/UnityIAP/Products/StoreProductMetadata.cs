using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <see cref="UnityEngine.Purchasing.ProductMetadata"/>
    [System.Serializable]
    public class StoreProductMetadata
    {
        #region Public Types

        /// <summary>
        /// Provides default values for use when parsing StoreProductMetadata.
        /// </summary>
        public static class Defaults
        {
            #region Constants

            /// <summary>
            /// Default ISO 4217 currency code for product prices.
            /// </summary>
            public const string CURRENCY_CODE = "";

            /// <summary>
            /// Default description.
            /// </summary>
            public const string DESCRIPTION = "";

            /// <summary>
            /// Default price string.
            /// </summary>
            public const string PRICE_STRING = "";

            /// <summary>
            /// Default title.
            /// </summary>
            public const string TITLE = "";

            #endregion

            #region Static

            /// <summary>
            /// Default price.
            /// </summary>
            public static readonly decimal PRICE = 0.01M;

            #endregion
        }

        #endregion

        #region Serialized Protected Fields

        /// <value><inheritdoc cref="CurrencyCode"/></value>
        [Tooltip("Product currency in ISO 4217 format; e.g. GBP or USD.")]
        [SerializeField]
        private string m_CurrencyCode = string.Empty;

        /// <value><inheritdoc cref="Description"/></value>
        [Tooltip("Localized product description as retrieved from the store subsystem; e.g. Apple or Google.")]
        [SerializeField]
        private string m_Description = string.Empty;

        /// <value><inheritdoc cref="Price"/></value>
        [Tooltip("Decimal product price denominated in the currency indicated by isoCurrencySymbol.")]
        [SerializeField]
        private decimal m_Price = 0.01M;

        /// <value><inheritdoc cref="PriceString"/></value>
        [Tooltip("Localized price string.")]
        [SerializeField]
        private string m_PriceString = string.Empty;

        /// <value><inheritdoc cref="Title"/></value>
        [Tooltip("Localized product title as retrieved from the store subsystem; e.g. Apple or Google.")]
        [SerializeField]
        private string m_Title = string.Empty;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StoreProductMetadata"/> class.
        /// </summary>
        /// <param name="metadata">
        /// Product metadata.
        /// </param>
        public StoreProductMetadata(ProductMetadata metadata)
        {
            if (metadata != null)
            {
                m_CurrencyCode = metadata.isoCurrencyCode;
                m_Description = metadata.localizedDescription;
                m_Price = metadata.localizedPrice;
                m_PriceString = metadata.localizedPriceString;
                m_Title = metadata.localizedTitle;
            }
        }

        #endregion

        #region Public Properties

        /// <see cref="UnityEngine.Purchasing.ProductMetadata.isoCurrencyCode"/>
        public string CurrencyCode
        {
            get { return m_CurrencyCode; }
        }

        /// <see cref="UnityEngine.Purchasing.ProductMetadata.localizedDescription"/>
        public string Description
        {
            get { return m_Description; }
        }

        /// <see cref="UnityEngine.Purchasing.ProductMetadata.localizedPrice"/>
        public decimal Price
        {
            get { return m_Price; }
        }

        /// <see cref="UnityEngine.Purchasing.ProductMetadata.localizedPriceString"/>
        public string PriceString
        {
            get { return m_PriceString; }
        }

        /// <see cref="UnityEngine.Purchasing.ProductMetadata.localizedTitle"/>
        public string Title
        {
            get { return m_Title; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();
            Type type = (this.GetType());
            builder.AppendFormat("{0} ", type.Name);
            builder.Append("(");
            builder.AppendFormat("CurrencyCode=\"{0}\", ", CurrencyCode);
            builder.AppendFormat("Description=\"{0}\", ", Description);
            builder.AppendFormat("Price={0}, ", Price);
            builder.AppendFormat("PriceString=\"{0}\", ", PriceString);
            builder.AppendFormat("Title=\"{0}\"", Title);
            builder.Append(")");
            return (builder.ToString());
        }

        #endregion

        #region Cast Operators

        /// <summary>
        /// Implicitly converts <see cref="StoreProductMetadata"/> to <see cref="ProductMetadata"/>.
        /// </summary>
        /// <param name="input">
        /// Object to convert.
        /// </param>
        public static implicit operator ProductMetadata(StoreProductMetadata input)
        {
            ProductMetadata result = null;
            if (input != null)
            {
                result = new ProductMetadata(input.PriceString, input.Title, input.Description, input.CurrencyCode, input.Price);
            }

            return (result);
        }

        /// <summary>
        /// Implicitly converts <see cref="ProductMetadata"/> to <see cref="StoreProductMetadata"/>.
        /// </summary>
        /// <param name="input">
        /// Object to convert.
        /// </param>
        public static implicit operator StoreProductMetadata(ProductMetadata input)
        {
            StoreProductMetadata result = null;
            if (input != null)
            {
                result = new StoreProductMetadata(input);
            }

            return (result);
        }

        #endregion
    }
}
