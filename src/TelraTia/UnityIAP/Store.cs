/*
 * Wraps a single in-app store service in a singleton component. Initialize loads the IAP
 * configuration, builds the service, attaches its callbacks and starts it, and the public methods
 * forward to that service, doing nothing while it is absent. Service callbacks come back into
 * private On... handlers, which update the store's own state and re-raise them through static
 * events, so listeners subscribe on the class rather than on an instance. Two frame-driven timers
 * share Update: one re-checks subscriptions every 60 seconds once initialization succeeds, the
 * other reports a purchase that has not ended within 10 seconds of its transaction starting.
 */
using System;
using System.Collections.Generic;
using TelraTia.UnityIAP.Debugging;
using TelraTia.UnityIAP.Localization;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Services;
using TelraTia.UnityIAP.Services.Android.GooglePlay;
using TelraTia.UnityIAP.Subscriptions;
using TelraTia.UnityIAP.Telemetry;
using TelraTia.UnityIAP.UI;
using TelraTia.UnityIAP.Constants;
using TelraTia.UnityIAP.Configurations;

namespace TelraTia.UnityIAP
{
	public class Store : SingletonComponent<Store>
	{
		/// <summary>
		/// Seconds between subscription refreshes; the timer restarts itself each time it elapses,
		/// so refreshes repeat for as long as the component updates.
		/// </summary>
		private const float SUBSCRIPTIONS_REFRESH_INTERVAL = 60.0f;
		/// <summary>
		/// Seconds a started purchase transaction may run before PurchaseTimeoutElapsed is raised,
		/// unless the transaction ends first.
		/// </summary>
		private const float TRANSACTION_TIMEOUT_DURATION = 10.0f;

		/// <summary>
		/// Stays null when no configuration was available at Initialize; every method that forwards
		/// to it checks for null first and then does nothing.
		/// </summary>
		private IStoreService m_Service;
		private SubscriptionEvents m_SubscriptionEvents;
		private Timer m_SubscriptionsTimer;
		private Timer m_TransactionTimer;
		private bool m_IsInitialized;
		/// <summary>
		/// Set when a transaction starts and cleared when it ends; the timeout handler checks it,
		/// so a timer that fires after the end raises nothing.
		/// </summary>
		private bool m_IsTransactionInProgress;
		/// <summary>
		/// Count of purchased products captured when Purchase or RestorePurchases was last called;
		/// e.g. with 2 of 5 products purchased it holds 2 until the next such call, and can be
		/// compared with StoreUtility.ProductsPurchased afterwards.
		/// </summary>
		private int m_ProductsPurchasedBeforeTransaction;

        #region Properties
        public bool HasPendingPurchases { get { return m_Service != null && m_Service.HasPendingPurchases; } }
		public bool IsInitialized { get { return m_IsInitialized; } }
		public int ProductsPurchasedBeforeTransaction { get { return m_ProductsPurchasedBeforeTransaction; } }
		/// <summary>
		/// Returns a new empty list on each call while there is no service, so callers can iterate
		/// without a null check.
		/// </summary>
		public IList<StoreProduct> Products { get { return m_Service == null ? new List<StoreProduct>() : m_Service.Products; } }
        #endregion

        #region Lifecycle
        protected override void Initialize()
		{
			base.Initialize();
			IAPConfiguration configuration = LoadConfiguration();
			// With a null configuration no service, timers or subscription events are created, and
			// the store never becomes initialized.
			if (m_Service == null && configuration != null)
			{
				m_Service = CreateService(configuration);
				m_TransactionTimer = new Timer(TRANSACTION_TIMEOUT_DURATION, false);
				m_SubscriptionEvents = new SubscriptionEvents(this);
				m_SubscriptionEvents.Cancelled += OnSubscriptionCancelled;
				m_SubscriptionEvents.Expired += OnSubscriptionExpired;
				m_SubscriptionEvents.Started += OnSubscriptionStarted;
				m_SubscriptionEvents.Renewed += OnSubscriptionRenewed;
				m_SubscriptionEvents.StatusChanged += OnSubscriptionStatusChanged;
				m_SubscriptionsTimer = new Timer(SUBSCRIPTIONS_REFRESH_INTERVAL, false);
				m_SubscriptionsTimer.m_OnDone += OnSubscriptionsTimerElapsed;
				// The subscription events object and both timers must exist before this call,
				// because a success callback raised during service initialization refreshes
				// m_SubscriptionEvents and starts m_SubscriptionsTimer.
				InitializeService(m_Service);
			}
			// Telemetry is initialized even when no service was created.
			StoreTelemetryEvents.Initialize(this);
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			// Localized store text is refreshed each time the application regains focus; losing
			// focus does nothing.
			if (hasFocus) { StoreLocalization.Refresh(); }
		}

		private void OnDisable()
		{
			StoreEventNotifications.UnregisterDelegates();
			StoreTelemetryEvents.UnregisterDelegates();
		}

		private void OnEnable()
		{
			// Paired with OnDisable, which unregisters the same two sets of delegates.
			StoreEventNotifications.RegisterDelegates();
			StoreTelemetryEvents.RegisterDelegates();
		}

		private void Update()
		{
			// Timers advance only through these per-frame calls, so they do not advance while the
			// component is disabled.
			Update(m_SubscriptionsTimer);
			Update(m_TransactionTimer);
        }
        #endregion

        #region Public Methods
        public void ConfirmPendingPurchases()
		{
			if (m_Service != null) { m_Service.ConfirmPendingPurchases(); }
		}

		public T GetService<T>() where T : IStoreService
		{
			T result = default(T);
			// Returns default(T), which is null for reference types, when the service is absent or
			// is not a T.
			if (m_Service is T) { result = (T)m_Service; }
			return result;
		}

		public StoreProduct GetProduct(string id)
		{
			StoreProduct result = null;
			if (m_Service != null) { result = m_Service.GetStoreProduct(id); }
			return result;
		}

		public T GetProduct<T>(string productID) where T : StoreProduct
		{
			// Null both when no product has that ID and when the product is not a T.
			return GetProduct(productID) as T;
		}

		public IList<T> GetProductsOfType<T>() where T : StoreProduct
		{
			IList<T> result = new List<T>();
			IList<StoreProduct> products = Products;
			for (int i = 0; i < products.Count; i++)
			{
				// Products that are not a T are skipped; e.g. asking for SubscriptionStoreProduct
				// returns only the subscriptions.
				T product = products[i] as T;
				if (product != null) { result.Add(product); }
			}
			return result;
		}

		public void OpenSubscriptionManagement()
		{
			// The event is raised before forwarding, so it fires even when there is no service.
			if (m_SubscriptionManagementOpened != null) { m_SubscriptionManagementOpened(); }
			if (m_Service != null) { m_Service.OpenSubscriptionManagement(); }
		}

		public void Purchase(StoreProduct product)
		{
			if (m_Service != null)
			{
				// Taken before the service call, so the count reflects the state prior to this
				// purchase.
				m_ProductsPurchasedBeforeTransaction = StoreUtility.ProductsPurchased();
				m_Service.Purchase(product);
			}
		}

		public void RestorePurchases()
		{
			if (m_Service != null)
			{
				m_ProductsPurchasedBeforeTransaction = StoreUtility.ProductsPurchased();
				m_Service.RestorePurchases();
			}
		}

		public void UpdateInventory()
		{
			if (m_Service != null) { m_Service.UpdateInventory(); }
		}

		public void ReInitializeStore()
		{
			// Retries only while initialization has not succeeded; once
			// OnServiceInitializationSucceeded sets m_IsInitialized this does nothing. The
			// handlers attached in InitializeService stay attached, so they are not added again
			// here.
			if (!m_IsInitialized && m_Service != null) 
			{
				m_Service.Initialize();
			}
		}

		/// <summary>
		/// Calls to this method are compiled out unless the AMAZON symbol is defined.
		/// </summary>
		[System.Diagnostics.Conditional("AMAZON")]
		public void RefreshProductReceipts()
		{

		}
		#endregion

		#region User Events
		/// <summary>
		/// Each public event only adds to and removes from a private static backing event, so
		/// handlers are shared by all instances; each On... handler raises its backing event after
		/// a null check.
		/// </summary>
		public static event Action Initialized
		{
			add { m_Initialized += value; }
			remove { m_Initialized -= value; }
		}

		public static event Action PendingPurchasesConfirmed
		{
			add { m_PendingPurchasesConfirmed += value; }
			remove { m_PendingPurchasesConfirmed -= value; }
		}
		
		public static event Action ProductsUpdated
		{
			add { m_ProductsUpdated += value; }
			remove { m_ProductsUpdated -= value; }
		}

		public static event Action<StoreProduct> PurchaseSucceeded
		{
			add { m_PurchaseSucceeded += value; }
			remove { m_PurchaseSucceeded -= value; }
		}

		public static event Action<StoreProduct, ePurchaseFailureReason> PurchaseFailed
		{
			add { m_PurchaseFailed += value; }
			remove { m_PurchaseFailed -= value; }
		}

		public static event Action<StoreProduct> PurchasePending
		{
			add { m_PurchasePending += value; }
			remove { m_PurchasePending -= value; }
		}

		public static event Action PurchaseRestoreFailed
		{
			add { m_PurchaseRestoreFailed += value; }
			remove { m_PurchaseRestoreFailed -= value; }
		}

		public static event Action PurchaseRestoreSucceeded
		{
			add { m_PurchaseRestoreSucceeded += value; }
			remove { m_PurchaseRestoreSucceeded -= value; }
		}

		public static event Action<StoreProduct> PurchaseTimeoutElapsed
		{
			add { m_PurchaseTimeoutElapsed += value; }
			remove { m_PurchaseTimeoutElapsed -= value; }
		}

		public static event Action<StoreProduct> PurchaseTransactionEnded
		{
			add { m_PurchaseTransactionEnded += value; }
			remove { m_PurchaseTransactionEnded -= value; }
		}

		public static event Action<StoreProduct> PurchaseTransactionStarted
		{
			add { m_PurchaseTransactionStarted += value; }
			remove { m_PurchaseTransactionStarted -= value; }
		}

		public static event Action<StoreProduct> PurchaseValidationCompleted
		{
			add { m_PurchaseValidationCompleted += value; }
			remove { m_PurchaseValidationCompleted -= value; }
		}

		public static event Action SubscriptionManagementOpened
		{
			add { m_SubscriptionManagementOpened += value; }
			remove { m_SubscriptionManagementOpened -= value; }
		}

		public static event Action ProductRetrievalSuccess
		{
			add { m_ProductRetrievalSuccess += value; }
			remove { m_ProductRetrievalSuccess -= value; }
		}

		public static event Action<SubscriptionStoreProduct> SubscriptionCancelled
		{
			add { m_SubscriptionCancelled += value; }
			remove { m_SubscriptionCancelled -= value; }
		}

		public static event Action<SubscriptionStoreProduct> SubscriptionExpired
		{
			add { m_SubscriptionExpired += value; }
			remove { m_SubscriptionExpired -= value; }
		}

		public static event Action<SubscriptionStoreProduct> SubscriptionStarted
		{
			add { m_SubscriptionStarted += value; }
			remove { m_SubscriptionStarted -= value; }
		}

		public static event Action<SubscriptionStoreProduct> SubscriptionRenewed
		{
			add { m_SubscriptionRenewed += value; }
			remove { m_SubscriptionRenewed -= value; }
		}

		public static event Action<SubscriptionStoreProduct> SubscriptionStatusChanged
		{
			add { m_SubscriptionStatusChanged += value; }
			remove { m_SubscriptionStatusChanged -= value; }
		}

		private static event Action m_Initialized;
		private static event Action m_PendingPurchasesConfirmed;
		private static event Action<StoreProduct, ePurchaseFailureReason> m_PurchaseFailed;
		private static event Action<StoreProduct> m_PurchasePending;
		private static event Action m_ProductsUpdated;
		private static event Action m_PurchaseRestoreFailed;
		private static event Action m_PurchaseRestoreSucceeded;
		private static event Action<StoreProduct> m_PurchaseSucceeded;
		private static event Action<StoreProduct> m_PurchaseTimeoutElapsed;
		private static event Action<StoreProduct> m_PurchaseTransactionEnded;
		private static event Action<StoreProduct> m_PurchaseTransactionStarted;
		private static event Action<StoreProduct> m_PurchaseValidationCompleted;
		private static event Action<SubscriptionStoreProduct> m_SubscriptionCancelled;
		private static event Action<SubscriptionStoreProduct> m_SubscriptionExpired;
		private static event Action<SubscriptionStoreProduct> m_SubscriptionStarted;
		private static event Action<SubscriptionStoreProduct> m_SubscriptionRenewed;
		private static event Action<SubscriptionStoreProduct> m_SubscriptionStatusChanged;
		private static event Action m_SubscriptionManagementOpened;
		private static event Action m_ProductRetrievalSuccess;
		#endregion

		#region Creation Helpers
		/// <summary>
		/// Always builds a GooglePlayService from the configuration; no other service type is
		/// chosen here.
		/// </summary>
		private static IStoreService CreateService(IAPConfiguration config)
		{
			IStoreService service = null;
			service = new GooglePlayService(config);            
            return service;
		}
		#endregion

		#region Helpers
		private static IAPConfiguration LoadConfiguration() 
		{
			return IAPConfiguration.Instance;
		}

		private static void Refresh(SubscriptionEvents events)
		{
			if (events != null) { events.Refresh(); }
		}

		private static void Start(Timer timer)
		{
			if (timer != null) { timer.Start(); }
		}

		private static void Update(Timer timer)
		{
			if (timer != null) { timer.Update(); }
		}

		/// <summary>
		/// Every handler is attached before Initialize is called, so callbacks the service raises
		/// during initialization still reach the store.
		/// </summary>
		private void InitializeService(IStoreService service)
		{
			if (service != null)
			{
				service.InitializationFailed += OnServiceInitializationFailed;
				service.InitializationSucceeded += OnServiceInitializationSucceeded;
				service.PendingPurchasesConfirmed += OnPendingPurchasesConfirmed;
				service.ProductRetrievalSucceeded += OnProductRetrievalSuccess;
				service.ProductsUpdated += OnProductsUpdated;
				service.PurchaseFailed += OnPurchaseFailed;
				service.PurchaseRestoreFailed += OnPurchaseRestoreFailed;
				service.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
				service.PurchaseSucceeded += OnPurchaseSucceeded;
				service.PurchaseTransactionEnded += OnPurchaseTransactionEnded;
				service.PurchaseTransactionStarted += OnPurchaseTransactionStarted;
				service.PurchaseValidationCompleted += OnPurchaseValidationCompleted;
				service.Initialize();
			}
		}

		private void OnPendingPurchasesConfirmed()
		{
			if (m_PendingPurchasesConfirmed != null) { m_PendingPurchasesConfirmed(); }
		}
		private void OnProductRetrievalSuccess()
		{
			if (m_ProductRetrievalSuccess != null) { m_ProductRetrievalSuccess(); }
		}

		private void OnProductsUpdated()
		{
			if (m_ProductsUpdated != null) { m_ProductsUpdated(); }
		}

		/// <summary>
		/// Failure reasons with a non-empty message are logged as exceptions before listeners are
		/// told; the reason is passed on unchanged.
		/// </summary>
		private void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
		{
			string message = ErrorMessages.GetMessage(reason);
			if (!string.IsNullOrEmpty(message)) { Log.Exception(message); }
			if (m_PurchaseFailed != null) { m_PurchaseFailed(product, reason); }
		}

		private void OnPurchasePending(StoreProduct product)
		{
			if (m_PurchasePending != null) { m_PurchasePending(product); }
		}

		private void OnPurchaseRestoreFailed()
		{
			if (m_PurchaseRestoreFailed != null) { m_PurchaseRestoreFailed(); }
		}

		private void OnPurchaseRestoreSucceeded()
		{
			if (m_PurchaseRestoreSucceeded != null) { m_PurchaseRestoreSucceeded(); }
		}

		private void OnPurchaseSucceeded(StoreProduct product)
		{
			// Subscription state is refreshed before PurchaseSucceeded listeners run.
			Refresh(m_SubscriptionEvents);
			if (m_PurchaseSucceeded != null) { m_PurchaseSucceeded(product); }
        }

		private void OnPurchaseTimeoutElapsed(StoreProduct product)
		{
			// Raises the event only while a transaction is still in progress.
			if (m_IsTransactionInProgress && m_PurchaseTimeoutElapsed != null) { m_PurchaseTimeoutElapsed(product); }
		}

		private void OnPurchaseTransactionEnded(StoreProduct product)
		{
			m_IsTransactionInProgress = false;
			// Stopping the timer here keeps a finished transaction from reporting a timeout later.
			if (m_TransactionTimer != null) { m_TransactionTimer.Stop(); }
			if (m_PurchaseTransactionEnded != null) { m_PurchaseTransactionEnded(product); }
		}

		private void OnPurchaseTransactionStarted(StoreProduct product)
		{
			m_IsTransactionInProgress = true;
			if (m_TransactionTimer != null) 
			{
				// The done callback is replaced, not added to, so only the product of the most
				// recent transaction is reported; e.g. two starts within 10 seconds leave one
				// callback, and it names the second product.
				m_TransactionTimer.m_OnDone = delegate 
				{
					OnPurchaseTimeoutElapsed(product);
				};
				m_TransactionTimer.Start(); 
			}
			if (m_PurchaseTransactionStarted != null) { m_PurchaseTransactionStarted(product); }
		}

		private void OnPurchaseValidationCompleted(StoreProduct product)
		{
			if (m_PurchaseValidationCompleted != null) { m_PurchaseValidationCompleted(product); }
		}

		/// <summary>
		/// Only logs; m_IsInitialized stays false, so ReInitializeStore can retry, and no public
		/// event is raised.
		/// </summary>
		private void OnServiceInitializationFailed(eInitializationFailureReason reason)
		{
			string message = ErrorMessages.GetMessage(reason);
			if (!string.IsNullOrEmpty(message)) { Log.Exception(message); }
		}

		private void OnServiceInitializationSucceeded()
		{
			// The first subscription check runs at once and the 60-second timer starts after it,
			// both before Initialized listeners run.
			m_IsInitialized = true;
			Refresh(m_SubscriptionEvents);            
			Start(m_SubscriptionsTimer);
			if (m_Initialized != null) { m_Initialized(); }
		}

		private void OnSubscriptionCancelled(SubscriptionStoreProduct product)
		{
			if (m_SubscriptionCancelled != null) { m_SubscriptionCancelled(product); }
		}

		private void OnSubscriptionExpired(SubscriptionStoreProduct product)
		{
			if (m_SubscriptionExpired != null) { m_SubscriptionExpired(product); }
		}

		private void OnSubscriptionStarted(SubscriptionStoreProduct product)
		{
			if (m_SubscriptionStarted != null) { m_SubscriptionStarted(product); }
		}

		private void OnSubscriptionRenewed(SubscriptionStoreProduct product)
		{
			if (m_SubscriptionRenewed != null) { m_SubscriptionRenewed(product); }
		}

		private void OnSubscriptionStatusChanged(SubscriptionStoreProduct product)
		{
			if (m_SubscriptionStatusChanged != null) { m_SubscriptionStatusChanged(product); }
		}

		/// <summary>
		/// Restarts the timer after each refresh, which gives one check every
		/// SUBSCRIPTIONS_REFRESH_INTERVAL seconds of updated frame time.
		/// </summary>
		private void OnSubscriptionsTimerElapsed()
		{
			Refresh(m_SubscriptionEvents);
			Start(m_SubscriptionsTimer);
		}
		#endregion
	}
}
