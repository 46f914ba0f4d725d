using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Services;
using UnityEngine;

namespace TelraTia.UnityIAP.Security
{
    /// <summary>
    /// Receipt for the application bundle containing zero or more <see cref="PurchaseReceipt"/> instances.
    /// </summary>
    internal abstract class AppReceipt<TPurchaseReceipt> : IStoreProductReceipt
        where TPurchaseReceipt : PurchaseReceipt, new()
    {
        #region Protected Fields

        /// <value><inheritdoc cref="Receipts"/></value>
        protected IList<TPurchaseReceipt> m_Receipts;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the app identifier.
        /// </summary>
        protected static string AppID
        {
            get { return (UnityEngine.Application.identifier); }
        }

        #endregion

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AppReceipt{TPurchaseReceipt}"/> class.
        /// </summary>
        protected AppReceipt()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppReceipt{TPurchaseReceipt}"/> class.
        /// </summary>
        /// <param name="product">
        /// Product for which to load state information.
        /// </param>
        /// <param name="secret">
        /// Application-defined in-app secret provided by Google.
        /// </param>
        protected AppReceipt(Product product, InAppSecret secret)
        {
            m_Receipts = CreateInternalReceipts(product, secret);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the product expiration date.
        /// </summary>
        /// <value>
        /// The product expiration date.
        /// </value>
        public DateTime ExpirationDate
        {
            get { return (GetMostRecentExpirationDate(m_Receipts)); }
        }

        /// <summary>
        /// Gets the initial purchase date of the product.
        /// </summary>
        /// <value>
        /// The initial purchase date.
        /// </value>
        public DateTime InitialPurchaseDate
        {
            get { return (GetInitialPurchaseDate(m_Receipts)); }
        }

        /// <summary>
        /// Gets the purchase date of the product.
        /// </summary>
        /// <value>
        /// The purchase date.
        /// </value>
        public DateTime PurchaseDate
        {
            get { return (GetMostRecentPurchaseDate(m_Receipts)); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product purchase has been cancelled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancelled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelled
        {
            get { return (IsPurchaseCancelled()); }
        }

        /// <summary>
        /// Gets a value indicating whether or not this <see cref="AppReceipt{T}"/> is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get { return (m_Receipts != null && (m_Receipts.Count > 0)); }
        }

        /// <summary>
        /// Gets the unified receipt for the product.
        /// </summary>
        /// <value>
        /// The unified receipt.
        /// </value>
        /// <see cref="GetMostRecentUnifiedReceipt"/>
        public UnityEngine.Purchasing.UnifiedReceipt UnifiedReceipt
        {
            get { return (GetMostRecentUnifiedReceipt(m_Receipts)); }
        }

        /// <summary>
        /// Gets the product receipts.
        /// </summary>
        /// <value>
        /// The product receipts.
        /// </value>
        public IList<TPurchaseReceipt> Receipts
        {
            get { return m_Receipts; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();
            Type type = (this.GetType());
            builder.AppendFormat("{0} ", type.Name);
            builder.Append("(");
            builder.AppendFormat("Receipts=[{0}]", ToString(m_Receipts));
            builder.Append(")");
            return (builder.ToString());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the receipts for a specified product.
        /// </summary>
        /// <returns>
        /// The receipts.
        /// </returns>
        /// <param name='product'>
        /// Product.
        /// </param>
        public IList<TPurchaseReceipt> GetReceiptsForProduct(Product product)
        {
            return (GetReceiptsForProduct(m_Receipts, product));
        }

        /// <summary>
        /// Gets the receipts for product ID.
        /// </summary>
        /// <returns>
        /// The receipts for product ID.
        /// </returns>
        /// <param name='productID'>
        /// Product ID.
        /// </param>
        public IList<TPurchaseReceipt> GetReceiptsForProductID(string productID)
        {
            return (GetReceiptsForProductID(m_Receipts, productID));
        }

        #endregion

        #region Protected Static Methods

        /// <summary>
        /// Gets the most recent receipt having the most recent purchase date in the list of receipts.
        /// </summary>
        /// <returns>
        /// The most recent receipt.
        /// </returns>
        /// <param name='receipts'>
        /// Receipts.
        /// </param>
        protected static TPurchaseReceipt GetMostRecentReceipt(IList<TPurchaseReceipt> receipts)
        {
            TPurchaseReceipt result = null;
            DateTime mostRecentPurchaseDate = DateTime.MinValue;
            
            if (receipts != null)
            {
                for (var i = 0; i < receipts.Count; i++)
                {
                    TPurchaseReceipt receipt = receipts[i];
                    if ((receipt != null) && (receipt.purchaseDate > mostRecentPurchaseDate))
                    {
                        mostRecentPurchaseDate = receipt.purchaseDate;
                        result = receipt;
                    }
                }
            }

            return (result);
        }

        /// <summary>
        /// Gets the receipts for product.
        /// </summary>
        /// <returns>The receipts for product.</returns>
        /// <param name="product">Product.</param>
        protected static IList<TPurchaseReceipt> GetReceiptsForProduct(IList<TPurchaseReceipt> receipts, Product product)
        {
            IList<TPurchaseReceipt> result = null;
            if (product != null)
            {
                ProductDefinition definition = product.definition;
                if (definition != null)
                {
                    result = GetReceiptsForProductID(receipts, definition.storeSpecificId);
                }
            }

            return (result);
        }

        /// <summary>
        /// Gets the receipts for product ID.
        /// </summary>
        /// <returns>The receipts for product ID.</returns>
        /// <param name="productID">Product ID.</param>
        protected static IList<TPurchaseReceipt> GetReceiptsForProductID(IList<TPurchaseReceipt> receipts, string productID)
        {
            IList<TPurchaseReceipt> result = new List<TPurchaseReceipt>();
            if ((receipts != null) && (!string.IsNullOrEmpty(productID)))
            {
                for (var i = 0; i < receipts.Count; i++)
                {
                    TPurchaseReceipt receipt = receipts[i];
                    if ((receipt != null) && (receipt.productID == productID))
                    {
                        result.Add(receipt);
                    }
                }
            }

            return (result);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates a validator.
        /// </summary>
        /// <returns>The validator.</returns>
        /// <param name="secret">Secret.</param>
        protected virtual CrossPlatformValidator CreateValidator(InAppSecret secret)
        {
            return (null);
        }

        protected IPurchaseReceipt[] GetDebugReceipts<TDebugAppReceipt>(Product product)
            where TDebugAppReceipt : DebugAppReceipt<TPurchaseReceipt>
        {
            var debugReceipts = new List<IPurchaseReceipt>();
            return (debugReceipts.ToArray());
        }

        /// <summary>
        /// Gets the IPurchaseReceipts as test purchase receipts in the Editor for debugging in the PC IDE.
        /// </summary>
        /// <returns>The debug purchase receipts.</returns>
        /// <param name="product">Product.</param>
        protected abstract IPurchaseReceipt[] GetDebugPurchaseReceipts(Product product);

        /// <summary>
        /// Gets the most recent expiration date.
        /// </summary>
        /// <value>
        /// The purchase date.
        /// </value>
        protected virtual DateTime GetMostRecentExpirationDate(IList<TPurchaseReceipt> receipts)
        {
            return (DateTime.MinValue);
        }

        /// <summary>
        /// Gets the initial purchase date.
        /// </summary>
        /// <value>
        /// The initial purchase date.
        /// </value>
        protected abstract DateTime GetInitialPurchaseDate(IList<TPurchaseReceipt> receipts);

        /// <summary>
        /// Determines whether this instance is purchase cancelled.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is purchase cancelled; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsPurchaseCancelled();

        /// <summary>
        /// Returns the specified list of receipts as a concatenated string.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        /// <param name='receipts'>
        /// Receipts.
        /// </param>
        protected string ToString(IList<TPurchaseReceipt> receipts)
        {
            var builder = new StringBuilder();
            if (receipts != null)
            {
                for (var i = 0; i < receipts.Count; i++)
                {
                    TPurchaseReceipt receipt = receipts[i];
                    if (receipt != null)
                    {
                        builder.AppendFormat("{0}, ", receipt);
                    }
                }
            }

            if (builder.Length > 2)
            {
                builder.Length -= 2;
            }

            return (builder.ToString());
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Gets the most recent purchase date.
        /// </summary>
        /// <value>
        /// The purchase date.
        /// </value>
        private static DateTime GetMostRecentPurchaseDate(IList<TPurchaseReceipt> receipts)
        {
            DateTime result = new DateTime();
            TPurchaseReceipt receipt = GetMostRecentReceipt(receipts);
            if (receipt != null)
            {
                result = receipt.purchaseDate;
            }

            return (result);
        }

        /// <summary>
        /// Gets the most recent unified receipt.
        /// </summary>
        /// <value>
        /// The unified receipt.
        /// </value>
        private static UnityEngine.Purchasing.UnifiedReceipt GetMostRecentUnifiedReceipt(IList<TPurchaseReceipt> receipts)
        {
            UnityEngine.Purchasing.UnifiedReceipt result = null;
            TPurchaseReceipt receipt = GetMostRecentReceipt(receipts);
            if (receipt != null)
            {
                result = receipt.UnifiedReceipt;
            }

            return (result);
        }

        /// <summary>
        /// Gets the store-specific ID.
        /// </summary>
        /// <returns>
        /// The store-specific ID.
        /// </returns>
        /// <param name='product'>
        /// Product.
        /// </param>
        private static string GetStoreSpecificID(Product product)
        {
            string result = null;
            if (product != null)
            {
                ProductDefinition definition = product.definition;
                if (definition != null)
                {
                    result = definition.storeSpecificId;
                }
            }

            return (result);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the receipts using an optional secret.
        /// </summary>
        /// <param name="secret">
        /// Secret.
        /// </param>
        private TPurchaseReceipt[] CreateInternalReceipts(Product product, InAppSecret secret)
        {
            var result = new List<TPurchaseReceipt>();
            try
            {
                IPurchaseReceipt[] purchaseReceipts = null;
                if ((product != null) && (product.hasReceipt))
                {
                    UnityEngine.Purchasing.UnifiedReceipt unifiedReceipt = PurchaseReceipt.CreateUnifiedReceipt(product);
                    if ((unifiedReceipt != null) && !string.IsNullOrEmpty(unifiedReceipt.Payload))
                    {
                        CrossPlatformValidator validator = CreateValidator(secret);
                        purchaseReceipts = validator.Validate(product.receipt);
                    }
                }

#if UNITY_EDITOR
                purchaseReceipts = GetDebugPurchaseReceipts(product);
#endif

                if (purchaseReceipts != null)
                {
                    for (var i = 0; i < purchaseReceipts.Length; i++)
                    {
                        IPurchaseReceipt purchaseReceipt = purchaseReceipts[i];
                        if (purchaseReceipt != null)
                        {
                            ProductDefinition definition = product.definition;
                            if ((definition != null) && (definition.storeSpecificId == purchaseReceipt.productID))
                            {
                                TPurchaseReceipt appReceipt = new TPurchaseReceipt();
                                appReceipt.LoadPurchaseData(purchaseReceipt, product);
                                result.Add(appReceipt);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Debugging.Log.Exception(exception);
            }

            return (result.ToArray());
        }
        #endregion
    }
}
