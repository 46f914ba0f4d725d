/*
 * Declares what a store implementation offers: its product list, the calls that initialize it,
 * fetch products, buy, restore and confirm pending purchases, and the events that report each
 * outcome. Results come back through paired success and failure events rather than return values,
 * so a caller must subscribe before making the matching call.
 */
using System;
using System.Collections.Generic;
using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP.Services
{
	/// <summary>
	/// A store (Google Play, Apple, Amazon): its catalog, purchases, restores and the events they raise.
	/// </summary>
	public interface IStoreService
	{
		event Action<eInitializationFailureReason> InitializationFailed;
		event Action InitializationSucceeded;
		event Action<StoreProduct> InitializationValidationFailed;
		event Action<StoreProduct> InitializationValidationSucceeded;
		event Action PendingPurchasesConfirmed;
		event Action<eInitializationFailureReason> ProductRetrievalFailed;
		event Action ProductRetrievalSucceeded;
		/// <summary>
		/// Carries the product together with the reason, so a handler can tell a purchase the user
		/// cancelled from a store or network failure.
		/// </summary>
		event Action<StoreProduct, ePurchaseFailureReason> PurchaseFailed;
		event Action<StoreProduct> PurchasePending;
		event Action PurchaseRestoreFailed;
		event Action PurchaseRestoreSucceeded;
		event Action<StoreProduct> PurchaseSucceeded;
		event Action<StoreProduct> PurchaseTransactionEnded;
		event Action<StoreProduct> PurchaseTransactionStarted;
		event Action<StoreProduct> PurchaseValidationCompleted;
		event Action<StoreProduct> PurchaseValidationFailed;
		event Action<StoreProduct> PurchaseValidationSucceeded;
		event Action ProductsUpdated;

		bool HasPendingPurchases { get; }
		IList<StoreProduct> Products { get; }

		void ConfirmPendingPurchases();
		StoreProduct GetStoreProduct(string id);
		void Initialize();
		void OpenSubscriptionManagement();
		void Purchase(StoreProduct product);
		void RestorePurchases();
		void FetchAdditionalProducts();
		void UpdateInventory();
		bool CanMakePayments();
	}
}
