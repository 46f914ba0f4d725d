using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using SystemReceipt = TelraTia.UnityIAP.Security.IStoreProductReceipt;
using TelraTia.Configurations;
using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Constants;
using TelraTia.UnityIAP.Networking;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Security;

namespace TelraTia.UnityIAP.Services
{
	/// <summary>
	/// Generic implementation of the <see cref="IStoreService"/> interface (unity's <see cref="IStoreListener"/> interface is also implemented).
	/// To extend this class, specify the expected store's Unity configuration and service configuration.
	/// In addition to <see cref="IStoreService"/>'s implementations, inheriting classes may modify the base functionality for their specific store via
	/// override of the relevant methods. 
	/// </summary>
	/// <typeparam name="TUnityConfiguration">The store's expected Unity configuration.</typeparam>
	/// <typeparam name="TServiceConfiguration">The store's service configuration.</typeparam>
	internal abstract class StoreService<TUnityConfiguration, TServiceConfiguration> : IDisposable, IStoreService, IStoreListener
		where TUnityConfiguration : IStoreConfiguration
		where TServiceConfiguration : StoreServiceConfiguration
	{
		#region Constants

		// Specifies the save key for the attempted purchases.
		private const string ATTEMPTED_PURCHASES_SAVE_KEY = "AttemptedPurchases";

		#endregion

		#region Events

		/// <inheritdoc />
		public event Action<eInitializationFailureReason> InitializationFailed
		{
			add => m_InitializationFailed += value;
			remove => m_InitializationFailed -= value;
		}

		/// <inheritdoc />
		public event Action InitializationSucceeded
		{
			add => m_InitializationSucceeded += value;
			remove => m_InitializationSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> InitializationValidationFailed
		{
			add => m_InitializationValidationFailed += value;
			remove => m_InitializationValidationFailed -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> InitializationValidationSucceeded
		{
			add => m_InitializationValidationSucceeded += value;
			remove => m_InitializationValidationSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action PendingPurchasesConfirmed
		{
			add => m_PendingPurchasesConfirmed += value;
			remove => m_PendingPurchasesConfirmed -= value;
		}

		/// <inheritdoc />
		public event Action<eInitializationFailureReason> ProductRetrievalFailed
		{
			add => m_ProductRetrievalFailed += value;
			remove => m_ProductRetrievalFailed -= value;
		}

		/// <inheritdoc />
		public event Action ProductRetrievalSucceeded
		{
			add => m_ProductRetrievalSucceeded += value;
			remove => m_ProductRetrievalSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct, ePurchaseFailureReason> PurchaseFailed
		{
			add => m_PurchaseFailed += value;
			remove => m_PurchaseFailed -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchasePending
		{
			add => m_PurchasePending += value;
			remove => m_PurchasePending -= value;
		}

		/// <inheritdoc />
		public event Action PurchaseRestoreFailed
		{
			add => m_PurchaseRestoreFailed += value;
			remove => m_PurchaseRestoreFailed -= value;
		}

		/// <inheritdoc />
		public event Action PurchaseRestoreSucceeded
		{
			add => m_PurchaseRestoreSucceeded += value;
			remove => m_PurchaseRestoreSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseSucceeded
		{
			add => m_PurchaseSucceeded += value;
			remove => m_PurchaseSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseTransactionEnded
		{
			add => m_PurchaseTransactionEnded += value;
			remove => m_PurchaseTransactionEnded -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseTransactionStarted
		{
			add => m_PurchaseTransactionStarted += value;
			remove => m_PurchaseTransactionStarted -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseValidationCompleted
		{
			add => m_PurchaseValidationCompleted += value;
			remove => m_PurchaseValidationCompleted -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseValidationFailed
		{
			add => m_PurchaseValidationFailed += value;
			remove => m_PurchaseValidationFailed -= value;
		}

		/// <inheritdoc />
		public event Action<StoreProduct> PurchaseValidationSucceeded
		{
			add => m_PurchaseValidationSucceeded += value;
			remove => m_PurchaseValidationSucceeded -= value;
		}

		/// <inheritdoc />
		public event Action ProductsUpdated
		{
			add => m_ProductsUpdated += value;
			remove => m_ProductsUpdated -= value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether there are pending purchases available.
		/// </summary>
		public bool HasPendingPurchases => m_PendingPurchases.Count > 0;

		/// <inheritdoc />
		public IList<StoreProduct> Products => m_Inventory.Products;

		#endregion

		#region Fields

		protected readonly TServiceConfiguration m_ServiceConfiguration;

		protected readonly StoreInventory m_Inventory;

		protected readonly HashSet<Product> m_RequestedProducts = new HashSet<Product>();

		protected IStoreController m_UnityStoreController;

		protected TUnityConfiguration m_UnityConfiguration;

		protected HashSet<string> m_AttemptedPurchases = new HashSet<string>();

		private readonly IDictionary<string, Product> m_PendingPurchases = new Dictionary<string, Product>();

		private bool m_IsRestoreInProgress;

		private event Action<eInitializationFailureReason> m_InitializationFailed;

		private event Action m_InitializationSucceeded;

		private event Action<StoreProduct> m_InitializationValidationFailed;

		private event Action<StoreProduct> m_InitializationValidationSucceeded;

		private event Action<eInitializationFailureReason> m_ProductRetrievalFailed;

		private event Action m_PendingPurchasesConfirmed;

		private event Action m_ProductRetrievalSucceeded;

		private event Action<StoreProduct, ePurchaseFailureReason> m_PurchaseFailed;

		private event Action<StoreProduct> m_PurchasePending;

		private event Action m_PurchaseRestoreFailed;

		private event Action m_PurchaseRestoreSucceeded;

		private event Action<StoreProduct> m_PurchaseSucceeded;

		private event Action<StoreProduct> m_PurchaseTransactionEnded;

		private event Action<StoreProduct> m_PurchaseTransactionStarted;

		private event Action<StoreProduct> m_PurchaseValidationCompleted;

		private event Action<StoreProduct> m_PurchaseValidationFailed;

		private event Action<StoreProduct> m_PurchaseValidationSucceeded;

		private event Action m_ProductsUpdated;

		#endregion

		#region Properties

		protected abstract AppStore StoreType { get; }

		protected abstract string StoreID { get; }

		#endregion

		#region Constructors

		public StoreService(IAPConfiguration configuration)
		{
			StoreNetworkConnectivity.InternetReachabilityChanged += OnInternetReachabilityChanged;
			StoreNetworkConnectivity.RegisterDelegates();

			LoadAttempedPurchases();

			if (configuration != null)
			{
				m_Inventory = new StoreInventory();
				m_Inventory.ReceiptGenerator = CreateReceipt;
				m_Inventory.LocaleChanged += OnLocaleChanged;
				m_Inventory.PurchaseRestoreSimulated += OnPurchaseRestoreSimulated;
				m_Inventory.StoreProductsUpdated += OnProductsUpdated;

				m_ServiceConfiguration = configuration.GetStoreServiceConfiguration<TServiceConfiguration>();

				if (m_ServiceConfiguration != null)
				{
					m_ServiceConfiguration.Updated += OnServiceConfigurationUpdated;
					m_ServiceConfiguration.Load();
				}
			}
		}

		#endregion

		public void Dispose()
		{
			StoreNetworkConnectivity.UnregisterDelegates();

			if (m_Inventory is not null)
			{
				m_Inventory.LocaleChanged -= OnLocaleChanged;
				m_Inventory.PurchaseRestoreSimulated -= OnPurchaseRestoreSimulated;
				m_Inventory.StoreProductsUpdated -= OnProductsUpdated;
			}

			if (m_ServiceConfiguration != null)
				m_ServiceConfiguration.Updated -= OnServiceConfigurationUpdated;
		}

		#region Implementations - IStoreService

		/// <inheritdoc />
		public void ConfirmPendingPurchases()
		{
			if (m_UnityStoreController is not null)
			{
				foreach (Product product in m_PendingPurchases.Values)
				{
					if (product is not null && !string.IsNullOrEmpty(product.transactionID))
						ConfirmPendingPurchase(product);
				}
				m_PendingPurchases.Clear();

				UpdateInventory();
				m_PendingPurchasesConfirmed?.Invoke();
			}
		}

		/// <inheritdoc />
		public StoreProduct GetStoreProduct(string id)
		{
			StoreProduct storeProduct = null;

			if (m_Inventory is not null)
				storeProduct = m_Inventory.GetStoreProduct(id);

			return storeProduct;
		}

		/// <inheritdoc />
		public virtual void Initialize()
		{
			if (BuildInfo.IsUnityPurchasingEnabled)
			{
				IPurchasingModule purchasingModule = StandardPurchasingModule.Instance(StoreType);
				ConfigurationBuilder configBuilder = ConfigurationBuilder.Instance(purchasingModule);

				PopulateInventory(m_ServiceConfiguration);

				m_UnityConfiguration = CreateStoreConfiguration(configBuilder);

				if (m_Inventory is not null)
					configBuilder.AddProducts(m_Inventory.ProductDefinitions);

				UnityPurchasing.Initialize(this, configBuilder);
			}
			else
				OnServiceInitializationFailed(eInitializationFailureReason.PurchasingServiceNotEnabled);
		}

		/// <inheritdoc />
		public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
		{
			m_UnityStoreController = controller;

			if (m_Inventory is not null)
			{
				m_Inventory.Initialize(controller);
				m_Inventory.UpdateStoreProducts();
			}

			if (m_UnityStoreController is not null)
				PerformInitializationValidation(controller.products);

			m_InitializationSucceeded?.Invoke();
		}

		/// <inheritdoc />
		public void OnInitializeFailed(InitializationFailureReason reason)
		{
			eInitializationFailureReason failureReason = (eInitializationFailureReason)reason;
			OnServiceInitializationFailed(failureReason);
		}

		/// <inheritdoc />
		public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			var storeProduct = GetStoreProduct(product);
			ePurchaseFailureReason failureReason = (ePurchaseFailureReason)reason;

			OnPurchaseFailed(storeProduct, failureReason);
		}

		/// <inheritdoc />
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs details)
		{
			var result = PurchaseProcessingResult.Pending;

			if (details is not null)
			{
				Product purchase = details.purchasedProduct;

				if ((purchase is not null && m_RequestedProducts.Contains(purchase)) || m_IsRestoreInProgress)
					result = PurchaseProcessingResult.Complete;
				else
				{
					string purchasedID = purchase.transactionID;

					if (!m_PendingPurchases.ContainsKey(purchasedID))
						m_PendingPurchases.Add(purchasedID, purchase);
				}

				switch (result)
				{
					case PurchaseProcessingResult.Complete:
						OnPurchaseCompleted(purchase);
						break;
					case PurchaseProcessingResult.Pending:
						OnPurchasePending(purchase);
						break;
				}
			}

			return result;
		}

		/// <inheritdoc />
		public abstract void OpenSubscriptionManagement();
		
		/// <inheritdoc />
		public void Purchase(StoreProduct product)
		{
			if (!StoreNetworkConnectivity.IsInternetReachable)
				OnPurchaseFailed(product, ePurchaseFailureReason.InternetUnreachable);
			else if (!CanMakePayments())
				OnPurchaseFailed(product, ePurchaseFailureReason.PurchasingRestricted);
			else if (HasPendingTransactions())
				OnPurchaseFailed(product, ePurchaseFailureReason.ExistingPurchasePending);
			else if (product is not null)
			{
				OnPurchaseTransactionStarted(product);

				if (BuildInfo.IsEnterprise)
					OnPurchaseValidationSucceeded(product);
				else
				{
					Product unityProduct = GetProduct(product.ActiveStoreSpecificID);

					if (m_UnityStoreController is not null && unityProduct is not null)
					{
						string payload = CreatePurchasePayload(product);
						m_UnityStoreController.InitiatePurchase(unityProduct, payload);
					}
					else
						OnPurchaseFailed(product, ePurchaseFailureReason.PurchasingRestricted);
				}
			}
		}

		/// <inheritdoc />
		public virtual void RestorePurchases()
		{
			m_IsRestoreInProgress = true;

			ConfirmPendingPurchases();
		}

		/// <inheritdoc />
		public void FetchAdditionalProducts() => FetchAdditionalProducts(m_Inventory.ProductDefinitions);

		/// <inheritdoc />
		public virtual void UpdateInventory()
		{
			if (m_Inventory is not null)
				m_Inventory.UpdateStoreProducts();
		}

		/// <inheritdoc />
		public virtual bool CanMakePayments()
		{
			bool canMakePayments = true;

			return canMakePayments;
		}

		#endregion

		protected virtual TUnityConfiguration CreateStoreConfiguration(ConfigurationBuilder configBuilder)
		{
			TUnityConfiguration unityConfiguration = default;

			if (configBuilder is not null)
				unityConfiguration = configBuilder.Configure<TUnityConfiguration>();

			return unityConfiguration;
		}

		/// <summary>
		/// Creates the receipt for the product.
		/// Should always be implemented by inheriting class as it is context specific for each store.
		/// </summary>
		protected abstract SystemReceipt CreateReceipt(Product product);

		/// <summary>
		/// Creates the response payload to send with the purchase request.
		/// Inheriting classes may override this for store specific payloads; the default is none.
		/// </summary>
		/// <param name="product">The product being purchased.</param>
		/// <returns>The payload, or null.</returns>
		protected virtual string CreatePurchasePayload(StoreProduct product)
		{
			return null;
		}

		/// <summary>
		/// Returns the Unity product object for the specified store product definition.
		/// </summary>
		/// <param name="id">The identifier of the product to retrieve.</param>
		/// <returns>The Unity product (if found).</returns>
		protected Product GetProduct(string id)
		{
			Product product = null;

			if (m_Inventory is not null)
				product = m_Inventory.GetProduct(id);

			return product;
		}

		/// <summary>
		/// Returns the store product matching the specified Unity product.
		/// </summary>
		/// <param name="product">The Unity product.</param>
		/// <returns>The store product (if found).</returns>
		protected StoreProduct GetStoreProduct(Product product)
		{
			StoreProduct storeProduct = null;

			if (m_Inventory is not null)
				storeProduct = m_Inventory.GetStoreProduct(product);

			return storeProduct;
		}

		/// <summary>
		/// Performs product validation. If default behavior is not desired, override to provide own validation implementation.
		/// </summary>
		/// <param name="product">The product to be validated.</param>
		/// <param name="onFailure">Action the occurs upon validation failure.</param>
		/// <param name="onSuccess">Action the occurs upon validation success.</param>
		/// <param name="isNewPurchase">Flag indicating if this is a new purchase</param>
		protected virtual void ValidatePurchase(Product product, Action<Product> onFailure, Action<Product> onSuccess, bool isNewPurchase = true)
		{
			var isReceiptValid = false;
			var receipt = CreateReceipt(product);

			if (receipt is not null)
			{
				isReceiptValid = receipt.IsValid;

				var storeProduct = GetStoreProduct(product);

				if (storeProduct is not null)
					storeProduct.Receipt = receipt;

				if (isNewPurchase)
					OnPurchaseValidationCompleted(storeProduct);
			}

			if (onSuccess is not null && isReceiptValid)
				onSuccess(product);
			else if (onFailure is not null)
				onFailure(product);
		}

		protected virtual void OnPurchaseCompleted(Product product)
		{
			ValidatePurchase(product, OnPurchaseValidationFailed, OnPurchaseValidationSucceeded);
		}

		/// <summary>Called when a purchase fails.</summary>
		protected void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
		{
			OnPurchaseTransactionEnded(product);

			// IAP-57 - Duplicate transactions occur if a purchase initiated on device is completed outside the app process.
			if (reason == ePurchaseFailureReason.DuplicateTransaction && m_AttemptedPurchases.Contains(product.ID) && product.IsPurchased)
				OnPurchasePending(product.ProcessedProduct);
			else
				m_PurchaseFailed?.Invoke(product, reason);
		}

		/// <summary>Called when a restore process fails.</summary>
		protected void OnPurchaseRestoreFailed()
		{
			m_IsRestoreInProgress = false;
			m_PurchaseRestoreFailed?.Invoke();
		}

		/// <summary>Called when a restore process succeeds.</summary>
		protected void OnPurchaseRestoreSucceeded()
		{
			m_IsRestoreInProgress = false;
			UpdateInventory();

			m_AttemptedPurchases.Clear();
			SaveAttemptedPurchases();

			m_PurchaseRestoreSucceeded?.Invoke();
		}

		/// <summary>Called when a purchase succeeds and validation has passed.</summary>
		protected virtual void OnPurchaseSucceeded(StoreProduct product)
		{
			var hasPendingTransactions = HasPendingTransactions();

			OnPurchaseTransactionEnded(product);

			if (BuildInfo.IsEnterprise || hasPendingTransactions)
			{
				if (m_AttemptedPurchases.Contains(product.ID))
				{
					m_AttemptedPurchases.Remove(product.ID);
					SaveAttemptedPurchases();
				}

				m_PurchaseSucceeded?.Invoke(product);
			}
		}

		/// <summary>Called when a purchase validation completed</summary>
		protected void OnPurchaseValidationCompleted(Product product)
		{
			var storeProduct = GetStoreProduct(product);
			OnPurchaseValidationCompleted(storeProduct);
		}

		/// <summary>Called when a purchase validation fails.</summary>
		protected void OnPurchaseValidationFailed(Product product)
		{
			var storeProduct = GetStoreProduct(product);

			m_PurchaseValidationFailed?.Invoke(storeProduct);

			OnPurchaseFailed(storeProduct, ePurchaseFailureReason.SignatureInvalid);
		}

		/// <summary>Called when a purchase validation succeeds.</summary>
		protected void OnPurchaseValidationSucceeded(Product product)
		{
			var storeProduct = GetStoreProduct(product);
			OnPurchaseValidationSucceeded(storeProduct);
		}

		/// <summary>Called when a purchase validation succeeds.</summary>
		protected void OnPurchaseValidationSucceeded(StoreProduct product)
		{
			m_PurchaseValidationSucceeded?.Invoke(product);

			if (product is not null)
			{
				product.PurchaseCount++;
				UpdateInventory();

				if (product.IsPurchased)
					OnPurchaseSucceeded(product);
				else
					OnPurchaseFailed(product, ePurchaseFailureReason.Unknown);
			}
			else
				OnPurchaseFailed(product, ePurchaseFailureReason.MissingStoreProduct);
		}

		protected virtual void OnProductsUpdated()
		{
			m_ProductsUpdated?.Invoke();
		}

		protected virtual void OnPurchaseTransactionStarted(StoreProduct product)
		{
			if (product is not null)
			{
				Product unityProduct = GetProduct(product.ActiveStoreSpecificID);

				if (unityProduct is not null)
					m_RequestedProducts.Add(unityProduct);
			}

			TriggerPurchaseTransactionStartedEvent(product);
		}

		protected void TriggerPurchaseTransactionStartedEvent(StoreProduct product)
		{
			if (product is not null)
			{
				m_AttemptedPurchases.Add(product.ID);
				SaveAttemptedPurchases();
			}

			m_PurchaseTransactionStarted?.Invoke(product);
		}

		protected void OnInitializationValidationFailed(Product product)
		{
			var storeProduct = GetStoreProduct(product);

			m_InitializationValidationFailed?.Invoke(storeProduct);
		}

		protected void OnInitializationValidationSucceeded(Product product)
		{
			var storeProduct = GetStoreProduct(product);

			m_InitializationValidationSucceeded?.Invoke(storeProduct);
		}

		protected virtual void PerformInitializationValidation(ProductCollection products)
		{
			foreach (Product product in products.all)
			{
				if (product is not null && product.hasReceipt)
					ValidatePurchase(product, OnInitializationValidationFailed, OnInitializationValidationSucceeded, false);
			}
		}

		protected virtual void OnPurchasePendingValidationSucceeded(Product product)
		{
			OnPurchaseValidationSucceeded(product);
		}

		private static void ClearTransactionLog()
		{ }

		/// <summary>Confirms that a pending purchase has been completed.</summary>
		private void ConfirmPendingPurchase(Product product)
		{
			if (m_UnityStoreController is not null && product is not null)
			{
				m_UnityStoreController.ConfirmPendingPurchase(product);

				// Subscriptions use the a background service to validate,
				// we need to trigger this manually for consumables / non-consumables
				if (product.definition.type != ProductType.Subscription)
					OnPurchaseCompleted(product);
			}
		}

		/// <summary>Requests the specified product definitions from the store.</summary>
		private void FetchAdditionalProducts(HashSet<ProductDefinition> definitions)
		{
			if (m_UnityStoreController is not null)
				m_UnityStoreController.FetchAdditionalProducts(definitions, OnFetchAdditionalProductsSucceeded, OnFetchAdditionalProductsFailed);
		}

		/// <summary>Returns whether a requested purchase transaction is still in progress.</summary>
		private bool HasPendingTransactions()
		{
			return m_RequestedProducts.Count > 0;
		}

		/// <summary>Called when the receive additional products step failed.</summary>
		private void OnFetchAdditionalProductsFailed(InitializationFailureReason reason)
		{
			eInitializationFailureReason failureReason = (eInitializationFailureReason)reason;
			m_ProductRetrievalFailed?.Invoke(failureReason);
		}

		/// <summary>Called when the receive additional products step succeeds.</summary>
		private void OnFetchAdditionalProductsSucceeded()
		{
			UpdateInventory();
			m_ProductRetrievalSucceeded?.Invoke();
		}

		/// <summary>Called when the internet reachability changes.</summary>
		private void OnInternetReachabilityChanged(bool isInternetReachable)
		{
			if (m_UnityStoreController is not null && isInternetReachable)
			{
				// We need to populate regardless of whether or not there's a service configuration
				// In the event that there's no configuration, this recreates product definitions based on the default settings provided
				PopulateInventory(m_ServiceConfiguration);

				if (m_Inventory is not null)
					FetchAdditionalProducts(m_Inventory.ProductDefinitions);
			}
		}

		private void OnPurchasePending(Product product)
		{
			StoreProduct storeProduct = GetStoreProduct(product);
			m_PurchasePending?.Invoke(storeProduct);

			// IAP-57 - Duplicate transactions occur if a purchase initiated on device is completed outside the app process.
			// Addresses this edge case by allowing it for the subsequent purchase.

			if (m_AttemptedPurchases.Contains(storeProduct.ID) && storeProduct.IsPurchased)
			{
				m_RequestedProducts.Add(product);
				ValidatePurchase(product, null, OnPurchasePendingValidationSucceeded);
			}
		}

		private void OnPurchaseRestoreSimulated()
		{
			OnPurchaseRestoreSucceeded();
		}

		private void OnPurchaseValidationCompleted(StoreProduct product)
		{
			m_PurchaseValidationCompleted?.Invoke(product);
		}

		protected virtual void OnPurchaseTransactionEnded(StoreProduct product)
		{
			if (product is not null)
			{
				Product unityProduct = GetProduct(product.ActiveStoreSpecificID);

				// Event will be dispatched and then removed from the list of current requested products if same object instance
				if (unityProduct is not null)
					m_RequestedProducts.Remove(unityProduct);
			}

			m_PurchaseTransactionEnded?.Invoke(product);
		}

		/// <summary>Called when the service configuration gets updated.</summary>
		private void OnServiceConfigurationUpdated(DynamicConfiguration config)
		{
			if (m_UnityStoreController is not null)
				PopulateInventory(m_ServiceConfiguration);
		}

		/// <summary>Called when the initialization process fails.</summary>
		private void OnServiceInitializationFailed(eInitializationFailureReason reason)
		{
			m_InitializationFailed?.Invoke(reason);
		}

		/// <summary>
		/// Populates the store inventory with data from the specified service configuration.
		/// </summary>
		/// <param name="config">The service configuration</param>
		private void PopulateInventory(StoreServiceConfiguration config)
		{
			if (config != null)
			{
				SubscriptionsConfiguration subscriptionConfig = config.SubscriptionsConfiguration;

				if (subscriptionConfig is not null)
					SubscriptionStoreProduct.Configuration = subscriptionConfig;

				IList<StoreProductConfiguration> productConfigurations = config.ProductConfigurations;

				if (m_Inventory is not null)
					m_Inventory.Populate(productConfigurations);
			}
		}

		private void SimulateRestorePurchases()
		{
			if (m_Inventory is not null)
				m_Inventory.SimulateRestorePurchases();
		}

		private void OnLocaleChanged()
		{
			FetchAdditionalProducts(m_Inventory.ProductDefinitions);

			if (m_UnityStoreController is not null)
				PopulateInventory(m_ServiceConfiguration);
		}

		/// <summary>
		/// Save which purchases are currently being attempted.
		/// </summary>
		private void SaveAttemptedPurchases()
		{
			var buffer = string.Empty;

			foreach (var attempted in m_AttemptedPurchases)
			{
				buffer += attempted + ":";
			}

			// Cut off last separator if there's contents in the buffer
			if (!string.IsNullOrEmpty(buffer))
				buffer = buffer.Remove(buffer.Length - 1);

			SaveManager.Instance.Save(ATTEMPTED_PURCHASES_SAVE_KEY, buffer);
		}

		/// <summary>
		/// Load which purchases were attempted.
		/// </summary>
		private void LoadAttempedPurchases()
		{
			var jsonSaveString = SaveManager.Instance.Load(ATTEMPTED_PURCHASES_SAVE_KEY, string.Empty);

			if (!string.IsNullOrEmpty(jsonSaveString))
			{
				var attemptedPurchases = new List<string>(jsonSaveString.Split(':'));

				for (var i = 0; i < attemptedPurchases.Count; i++) m_AttemptedPurchases.Add(attemptedPurchases[i]);
			}
		}
	}
}
