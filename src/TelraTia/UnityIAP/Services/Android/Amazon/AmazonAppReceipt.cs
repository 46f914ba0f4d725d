/*
 * Adapts Amazon receipts to the generic app receipt base: the constructor stores the array, and
 * each override reads the receipt picked by the inherited GetMostRecentReceipt.
 */
using TelraTia.UnityIAP.Security;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	/// <summary>
	/// Encapsulates receipt info for the Amazon app.
	/// </summary>
	internal class AmazonAppReceipt : AppReceipt<AmazonPurchaseReceipt>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonAppReceipt"/> class.
        /// </summary>
        /// <param name="receipts">Receipts.</param>
        public AmazonAppReceipt(AmazonPurchaseReceipt[] receipts)
        {
			m_Receipts = receipts;
        }


		#region Base Class Overrides

		protected override IPurchaseReceipt[] GetDebugPurchaseReceipts(Product product)
        {
            // Returning null supplies no debug receipts for Amazon products.
            return null;
        }

        protected override bool IsPurchaseCancelled()
        {
            AmazonPurchaseReceipt receipt = GetMostRecentReceipt(m_Receipts);
            // A cancellation date still at default(DateTime) means no refund was recorded; having
            // no receipt also counts as not cancelled.
            return receipt != null && receipt.cancellationDate != default(DateTime);
        }

        protected override DateTime GetInitialPurchaseDate(IList<AmazonPurchaseReceipt> receipts)
        {
            var receipt = GetMostRecentReceipt(receipts);
            // Uses originalPurchaseDate rather than purchaseDate; with no receipt the result is
            // default(DateTime).
            return receipt != null ? receipt.originalPurchaseDate : default(DateTime);
        }

        protected override DateTime GetMostRecentExpirationDate(IList<AmazonPurchaseReceipt> receipts)
        {
            DateTime mostRecentExpirationDate = base.GetMostRecentExpirationDate(receipts);
            var receipt = GetMostRecentReceipt(receipts);
            if (receipt != null)
            {
                // The receipt's expiration replaces the base result whenever a receipt exists,
                // even if that expiration is default(DateTime).
                mostRecentExpirationDate = receipt.subscriptionExpirationDate;
            }
            return mostRecentExpirationDate;
        }

		#endregion
	}	// Class AmazonAppReceipt
}	// Namespace
