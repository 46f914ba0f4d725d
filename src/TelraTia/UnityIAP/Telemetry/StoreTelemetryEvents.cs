/*
 * Turns store outcomes into analytics events. Initialize keeps the store and subscribes to Store's
 * static events only if that store is active and enabled. Each handler builds a string parameter
 * dictionary from the product and passes it to EllaRix under a fixed event name. Successful
 * purchases instead go through the dedicated purchase call with ID, price and currency.
 */
using System.Collections.Generic;
using System.Globalization;
using TelraTia.Telemetry;
using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP.Telemetry
{
	/// <summary>
	/// Logs the store's events (purchases, restores, subscriptions) through EllaRix while the store is enabled.
	/// </summary>
	public static class StoreTelemetryEvents
	{
		/// <summary>
		/// Kept only to check its state in Initialize; the subscriptions themselves are to static
		/// events on Store.
		/// </summary>
		private static Store m_Store;
		private static bool m_IsRegistered;

		public static void Initialize(Store store)
		{
			m_Store = store;
			if (m_Store != null && m_Store.isActiveAndEnabled) { RegisterDelegates(); }
		}

		public static void RegisterDelegates()
		{
			// The flag keeps a second call from adding every handler twice, which would log each
			// event twice.
			if (m_IsRegistered) { return; }
			m_IsRegistered = true;
			Store.PurchaseSucceeded += OnPurchaseSucceeded;
			Store.PurchaseFailed += OnPurchaseFailed;
			Store.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
			Store.PurchaseRestoreFailed += OnPurchaseRestoreFailed;
			Store.SubscriptionStarted += OnSubscriptionStarted;
			Store.SubscriptionRenewed += OnSubscriptionRenewed;
			Store.SubscriptionCancelled += OnSubscriptionCancelled;
			Store.SubscriptionExpired += OnSubscriptionExpired;
		}

		public static void UnregisterDelegates()
		{
			// Clears the flag and removes every handler without checking it first, so calling this
			// when nothing is registered does nothing.
			m_IsRegistered = false;
			Store.PurchaseSucceeded -= OnPurchaseSucceeded;
			Store.PurchaseFailed -= OnPurchaseFailed;
			Store.PurchaseRestoreSucceeded -= OnPurchaseRestoreSucceeded;
			Store.PurchaseRestoreFailed -= OnPurchaseRestoreFailed;
			Store.SubscriptionStarted -= OnSubscriptionStarted;
			Store.SubscriptionRenewed -= OnSubscriptionRenewed;
			Store.SubscriptionCancelled -= OnSubscriptionCancelled;
			Store.SubscriptionExpired -= OnSubscriptionExpired;
		}

		private static void OnPurchaseSucceeded(StoreProduct product)
		{
			// A null product is not logged at all here, whereas the other handlers log it with
			// empty product parameters.
			if (product != null) { EllaRix.LogPurchaseEvent(product.ID, (double)product.Price, product.CurrencyCode); }
		}

		private static void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
		{
			// With a null product the dictionary is empty, so only the reason is logged.
			Dictionary<string, string> parameters = ProductParameters(product);
			parameters.Add(ParameterNames.REASON, reason.ToString());
			EllaRix.LogEvent(EventNames.PURCHASE_FAILED, parameters);
		}

		private static void OnPurchaseRestoreSucceeded()
		{
			EllaRix.LogEvent(EventNames.RESTORE_SUCCEEDED);
		}

		private static void OnPurchaseRestoreFailed()
		{
			EllaRix.LogEvent(EventNames.RESTORE_FAILED);
		}

		private static void OnSubscriptionStarted(SubscriptionStoreProduct product)
		{
			EllaRix.LogEvent(EventNames.SUBSCRIPTION_STARTED, ProductParameters(product));
		}

		private static void OnSubscriptionRenewed(SubscriptionStoreProduct product)
		{
			EllaRix.LogEvent(EventNames.SUBSCRIPTION_RENEWED, ProductParameters(product));
		}

		private static void OnSubscriptionCancelled(SubscriptionStoreProduct product)
		{
			EllaRix.LogEvent(EventNames.SUBSCRIPTION_CANCELLED, ProductParameters(product));
		}

		private static void OnSubscriptionExpired(SubscriptionStoreProduct product)
		{
			EllaRix.LogEvent(EventNames.SUBSCRIPTION_EXPIRED, ProductParameters(product));
		}

		private static Dictionary<string, string> ProductParameters(StoreProduct product)
		{
			// A new dictionary for each event; the keys are distinct, so neither these Adds nor
			// the later reason key can collide.
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			if (product != null)
			{
				parameters.Add(ParameterNames.PRODUCT_ID, product.ID);
				// Invariant culture keeps the decimal separator a dot on any device, so a price of
				// 4.99 is sent as "4.99" and not "4,99".
				parameters.Add(ParameterNames.PRICE, product.Price.ToString(CultureInfo.InvariantCulture));
				parameters.Add(ParameterNames.CURRENCY, product.CurrencyCode);
			}
			return parameters;
		}

		/// <summary>
		/// Changing one of these strings changes the name the events are logged under.
		/// </summary>
		private static class EventNames
		{
			public const string PURCHASE_FAILED = "StorePurchaseFailed";
			public const string RESTORE_SUCCEEDED = "StoreRestoreSucceeded";
			public const string RESTORE_FAILED = "StoreRestoreFailed";
			public const string SUBSCRIPTION_STARTED = "SubscriptionStarted";
			public const string SUBSCRIPTION_RENEWED = "SubscriptionRenewed";
			public const string SUBSCRIPTION_CANCELLED = "SubscriptionCancelled";
			public const string SUBSCRIPTION_EXPIRED = "SubscriptionExpired";
		}

		private static class ParameterNames
		{
			public const string PRODUCT_ID = "ProductID";
			public const string PRICE = "Price";
			public const string CURRENCY = "Currency";
			public const string REASON = "Reason";
		}
	}
}
