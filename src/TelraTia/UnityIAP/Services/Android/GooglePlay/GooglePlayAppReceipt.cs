/*
 * Wraps the Google Play purchase receipts of one product and answers the questions the AppReceipt
 * base asks: how to build a validator from the Google public key, whether the purchase was
 * cancelled and which dates to report. Cancellation, payload data and the initial purchase date
 * all come from the base's most recent receipt. The expiration date instead comes from a scan of
 * every receipt for the latest one.
 */
using System;
using System.Collections.Generic;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using TelraTia.UnityIAP.Security;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	/// <summary>
	/// Represents a GooglePlay app receipt.
	/// </summary>
	internal class GooglePlayAppReceipt : AppReceipt<GooglePlayPurchaseReceipt>
	{
		public GooglePlayAppReceipt (Product product, InAppSecret googlePublicKey)
			:base(product, googlePublicKey)
		{ }

		/// <summary>
		/// Keeps the given list directly as the receipts, instead of taking the product-and-key
		/// path.
		/// </summary>
		public GooglePlayAppReceipt (IList<GooglePlayPurchaseReceipt> receipts)
			: base()
		{
			m_Receipts = receipts;
		}

		#region Properties

		public GooglePlayPurchaseReceipt.sPayloadData PayloadData
		{
			get { return GetPayloadData(m_Receipts); }
		}

		#endregion

		#region AppReceipt Methods

		/// <summary>
		/// The secret text must be Base64; a missing secret or empty text yields null, otherwise
		/// the decoded bytes become the Google key, with no Apple root certificate.
		/// </summary>
		protected override CrossPlatformValidator CreateValidator (InAppSecret secret)
		{
			CrossPlatformValidator validator = null;

			if (null != secret)
			{
				string keyString = secret.Text;
				if (!string.IsNullOrEmpty(keyString))
				{
					byte[] key = Convert.FromBase64String(keyString);
					validator = new CrossPlatformValidator(key, null, AppID);
				}
			}

			return validator;
		}

		protected override IPurchaseReceipt[] GetDebugPurchaseReceipts (Product product)
		{
			return GetDebugReceipts<GooglePlayDebugAppReceipt>(product);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Only the most recent receipt's state counts, so an older cancelled receipt does not mark
		/// the product as cancelled.
		/// </summary>
		protected override bool IsPurchaseCancelled ()
		{
			GooglePlayPurchaseReceipt receipt = GetMostRecentReceipt(m_Receipts);
			return (null != receipt && receipt.purchaseState == GooglePurchaseState.Cancelled);
		}

		/// <summary>
		/// Returns the default DateTime when there is no recent receipt or it carries no developer
		/// payload.
		/// </summary>
		protected override DateTime GetInitialPurchaseDate (IList<GooglePlayPurchaseReceipt> receipts)
		{
			GooglePlayPurchaseReceipt receipt = GetMostRecentReceipt(receipts);
			if (null != receipt)
			{
				GooglePlayDeveloperPayload payload = receipt.DeveloperPayload;
				if ( null != payload)
				{
					return payload.OriginalPurchaseDate;
				}
			}

			return new DateTime();
		}

		/// <summary>
		/// With no recent receipt this returns a default-constructed payload struct rather than
		/// null.
		/// </summary>
		private static GooglePlayPurchaseReceipt.sPayloadData GetPayloadData (IList<GooglePlayPurchaseReceipt> receipts)
		{
			GooglePlayPurchaseReceipt receipt = GetMostRecentReceipt(receipts);
			return (null != receipt ? receipt.PayloadData : new GooglePlayPurchaseReceipt.sPayloadData());
		}

		/// <summary>
		/// Starts from a new receipt's expirationDate as the floor and keeps any later one; for
		/// example, expirations at times 5, 9 and 7 give 9. A null or empty list, or one with only
		/// null entries, returns the new receipt's date.
		/// </summary>
		protected override DateTime GetMostRecentExpirationDate (IList<GooglePlayPurchaseReceipt> receipts)
		{
			GooglePlayPurchaseReceipt receipt = new GooglePlayPurchaseReceipt();
			if (null != receipts)
			{
				GooglePlayPurchaseReceipt purchaseReceipt;
				for (int i = 0; i < receipts.Count; i++)
				{
					purchaseReceipt = receipts[i];
					if (null != purchaseReceipt)
					{
						if (purchaseReceipt.expirationDate.CompareTo(receipt.expirationDate) > 0)
						{
							receipt = purchaseReceipt;
						}
					}
				}
			}

			return receipt.expirationDate;
		}

		#endregion
	}
}
