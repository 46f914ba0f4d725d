/*
 * Persists fake Google Play receipts as a Unity asset for debug use, filling the Google-specific
 * fields that the base DebugAppReceipt doesn't set. Each created receipt gets the app's package
 * name, a purchased state and a freshly created developer payload. It also gets a token built from
 * the product's store-specific ID and purchase time.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using TelraTia.UnityIAP.Security;

using JUObject = TelraTia.JsonUtilities.LandanoJsonExtensions;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	/// <summary>
	/// <see cref="ScriptableObject"/> used to store debug <see cref="GooglePlayAppReceipt"/> data that we want to persist between application runs.
	/// </summary>
	[CreateAssetMenu(fileName = FILENAME, menuName = "ScriptableObjects/UnityIAP/Receipts/Google App Receipt")]
	public class GooglePlayDebugAppReceipt : DebugAppReceipt<GooglePlayPurchaseReceipt>
    {
		/// <summary>
		/// Token text before encoding: the store-specific ID, a hyphen, then the purchase time as
		/// zero-padded year.month.day.hour.minute.second.
		/// </summary>
		private const string DEBUG_PURCHASE_TOKEN_FORMAT = "{0}-{1:yyyy.MM.dd.HH.mm.ss}";
		private const string DISPLAY_NAME = "Google App Receipt";
		private const string FILENAME = "GooglePlayDebugAppReceipt";
		private const string PLATFORM_KEY = "_GooglePlay";

		public GooglePlayDebugAppReceipt ()
			: base()
		{ }

        #region DebugAppReceipt Methods

        protected override GooglePlayPurchaseReceipt CreatePurchaseReceipt(Product product, DateTime purchaseDate)
		{
			// Fields are set only when the base returns a receipt; a null base result is passed
			// through.
			GooglePlayPurchaseReceipt receipt = base.CreatePurchaseReceipt(product, purchaseDate);
			if (null != receipt)
			{
				receipt.packageName = Application.identifier;
				receipt.purchaseState = GooglePurchaseState.Purchased;
				receipt.purchaseToken = CreateDebugPurchaseToken(product, purchaseDate);
				receipt.DeveloperPayload = GooglePlayDeveloperPayload.Create();
			}
			return receipt;
		}

		/// <summary>
		/// The JSON file path comes from this asset's Key through the base's absolute-path helper.
		/// </summary>
		protected override string GetJsonConfigurationFilePath ()
		{
			string path = string.Empty;

			path = GetAbsoluteFilePath(Key);

			return path;
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null for a null product or definition; otherwise the formatted text is
        /// ASCII-encoded, with non-ASCII characters becoming question marks, then Base64-encoded,
        /// so the same ID and second always give the same token.
        /// </summary>
        private static string CreateDebugPurchaseToken (Product product, DateTime purchaseDate)
		{
			string token = null;
			if (null != product)
			{
				ProductDefinition definition = product.definition;
				if (null != definition)
				{
					token = string.Format(DEBUG_PURCHASE_TOKEN_FORMAT, definition.storeSpecificId, purchaseDate);
					byte[] bytes = System.Text.Encoding.ASCII.GetBytes(token);
					token = Convert.ToBase64String(bytes);
				}
			}

			return token;
		}

		#endregion

		new private sealed class Keys : DebugAppReceipt<GooglePlayPurchaseReceipt>.Keys
		{
			public Keys ()
				: base()
			{ }
		}

		new private sealed class Defaults : DebugAppReceipt<GooglePlayPurchaseReceipt>.Defaults
		{
			public Defaults ()
				: base()
			{ }
		}
	}
}
