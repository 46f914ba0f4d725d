/*
 * Adapts the shared Android store service to the Amazon Appstore: it keeps Amazon purchase
 * receipts in an AmazonPurchaseValidator and sends purchases for validation with the configured
 * developer shared secret. Initialize has to load the validator's stored receipts before
 * RefreshProductReceipts and CreateReceipt can find any. OnInitialized captures the Amazon
 * extensions, which supply the current user ID that ValidatePurchase matches receipts against. It
 * also creates the interop object that finishes a transaction once pending validation succeeds, so
 * it must run before any purchase completes.
 */
using System;
using System.IO;

using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Security;

namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	using UnityEngine.Purchasing;
	using UnityEngine.Purchasing.Extension;

	using Utilities;

	internal class AmazonService : AndroidStoreService<IAmazonConfiguration, AmazonConfiguration>
	{
		/// <summary>
		/// Name of the SDK tester JSON looked for directly under external storage; when it is
		/// absent, CreateStoreConfiguration writes one from the inventory's product definitions.
		/// </summary>
		private const string SDK_TESTER_FILE_NAME = "amazon.sdktester.json";

		/// <summary>
		/// Stays null unless OnInitialized receives an extension provider; while null,
		/// GetAmazonUserID returns null and NotifyUnableToFulfillUnavailableProduct does nothing.
		/// </summary>
		private IAmazonExtensions m_Extensions = null;
		/// <summary>
		/// Single validator for the service's lifetime; it holds the loaded receipts that
		/// CreateReceipt, ValidatePurchase, PerformInitializationValidation and
		/// RefreshProductReceipts all query.
		/// </summary>
		private readonly AmazonPurchaseValidator m_Validator = new AmazonPurchaseValidator();
		private AmazonInterop m_Interop;

		public AmazonService (IAPConfiguration config)
			: base(config)
		{ }

		#region Properties

		protected override AppStore StoreType
		{
			get { return AppStore.AmazonAppStore; }
		}

		protected override string StoreID
		{
			get { return "AmazonApps"; }
		}

		#endregion

		#region IStoreListener Methods

		/// <summary>
		/// Extensions and interop are set before the base call because the Android base confirms
		/// pending purchases during its initialization, and that work may need the user ID or the
		/// interop.
		/// </summary>
		public override void OnInitialized (IStoreController controller, IExtensionProvider extensionProvider)
		{
			if (null != extensionProvider)
			{
				m_Extensions = extensionProvider.GetExtension<IAmazonExtensions>();
			}

			m_Interop = new AmazonInterop();

			base.OnInitialized(controller, extensionProvider);
		}

		#endregion

		#region StoreService Methods

		/// <summary>
		/// Order matters: base setup first, then the stored receipts are loaded, then
		/// RefreshProductReceipts copies them onto inventory products.
		/// </summary>
		public override void Initialize ()
		{
			base.Initialize();
			m_Validator.LoadReceipts();
			RefreshProductReceipts();
		}

		public override void OpenSubscriptionManagement ()
		{
			// Amazon doesn't have native subscription management.
			// Instead, you can open the app details for this app in Amazon Store to manage subscriptions.
			OpenAppDetails();
		}

		/// <summary>
		/// Returns null for a null product; otherwise it wraps whatever receipts the validator
		/// holds for that product in one AmazonAppReceipt.
		/// </summary>
		protected override IStoreProductReceipt CreateReceipt (Product product)
		{
			AmazonAppReceipt receipt = null;

			if (null != product)
			{
				AmazonPurchaseReceipt[] receipts = m_Validator.GetReceipts(product);
				receipt = new AmazonAppReceipt(receipts);
			}

			return receipt;
		}

		/// <summary>
		/// The sandbox file is written only when there is an inventory, a configuration and no
		/// existing tester file, so this code leaves an existing file untouched.
		/// </summary>
		protected override IAmazonConfiguration CreateStoreConfiguration (ConfigurationBuilder configBuilder)
		{
			IAmazonConfiguration configuration = base.CreateStoreConfiguration(configBuilder);
			if (m_Inventory != null && configuration != null && !SandboxJsonExists())
			{
				configuration.WriteSandboxJSON(m_Inventory.ProductDefinitions);
			}

			return configuration;
		}

		/// <summary>
		/// A receipt is first loaded from the product itself; if its user differs from the current
		/// Amazon user, the first stored receipt for the store-specific ID is tried instead.
		/// </summary>
		protected override void ValidatePurchase (Product product, Action<Product> onFailure, Action<Product> onSuccess, bool isNewPurchase = true)
		{
			AmazonPurchaseValidationRequest request = null;
			if (null != m_ServiceConfiguration)
			{
				AmazonPurchaseReceipt receipt = new AmazonPurchaseReceipt();
				receipt.LoadPurchaseData(null, product);

				Action<Product> failureCallback = null;

				Action<Product> successCallback = null;

				// For new purchases the internal completion handler runs first on either outcome,
				// then the caller's callback, because a multicast delegate invokes its handlers in
				// the order they were added; startup checks pass false to skip it.
				if (isNewPurchase)
				{
					failureCallback = OnPurchaseValidationCompleted;
					successCallback = OnPurchaseValidationCompleted;
				}

				failureCallback += onFailure;
				successCallback += onSuccess;

				string userID = GetAmazonUserID();
				if (null != receipt && receipt.UserID != userID)
				{
					AmazonPurchaseReceipt[] receipts = m_Validator.GetReceipts(product.definition.storeSpecificId);
					if (null != receipts && receipts.Length > 0)
					{
						receipt = receipts[0];
					}
				}

				// When neither the product's receipt nor the first stored one belongs to the
				// current user, request stays null, and only the caller's onFailure fires below,
				// not the internal handler.
				if (receipt.UserID == userID)
				{
					request = new AmazonPurchaseValidationRequest()
					{
						Failed = failureCallback,
						Product = product,
						Receipt = receipt,
						Secret = m_ServiceConfiguration.DeveloperSharedSecret,
						Succeeded = successCallback,
					};
				}
			}

			if (null != request)
			{
				m_Validator.RequestValidation(request);
			}
			else if (null != onFailure)
			{
				onFailure(product);
			}
		}

		/// <summary>
		/// The Unity product matching the active store-specific ID is recorded in
		/// m_RequestedProducts; the started event is raised even when the product is null or not
		/// found.
		/// </summary>
		protected override void OnPurchaseTransactionStarted (Products.StoreProduct product)
		{
			if (null != product)
			{
				Product unityProduct = GetProduct(product.ActiveStoreSpecificID);
				if (null != unityProduct)
				{
					m_RequestedProducts.Add(unityProduct);
				}
			}

			TriggerPurchaseTransactionStartedEvent(product);
		}

		/// <summary>
		/// At startup each product is validated if it has a Unity receipt or at least one stored
		/// Amazon receipt; products with neither are not validated.
		/// </summary>
		protected override void PerformInitializationValidation (ProductCollection products)
		{
			foreach (Product unityProduct in products.all)
			{
				if (null != unityProduct)
				{
					if (unityProduct.hasReceipt)
					{
						ValidatePurchase(unityProduct, OnInitializationValidationFailed, OnInitializationValidationSucceeded, false);
					}
					else
					{
						AmazonPurchaseReceipt[] receipts = m_Validator.GetReceipts(unityProduct.definition.storeSpecificId);
						if (null != receipts && receipts.Length > 0)
						{
							ValidatePurchase(unityProduct, OnInitializationValidationFailed, OnInitializationValidationSucceeded, false);
						}
					}
				}
			}
		}

		#endregion

		#region AndroidStoreService Methods

		/// <summary>
		/// Builds an amzn scheme link to this app's store page, keyed by the application's package
		/// identifier.
		/// </summary>
		protected override string GetAppDetailsURI ()
		{
			return string.Format("amzn://apps/android?p={0}", UnityEngine.Application.identifier);
		}

		#endregion

		#region StoreServie Methods

		/// <summary>
		/// The native Amazon transaction is finished before the base handling of the validated
		/// pending purchase.
		/// </summary>
		protected override void OnPurchasePendingValidationSucceeded (Product product)
		{
			m_Interop.FinishTransaction(product.transactionID);
			base.OnPurchasePendingValidationSucceeded(product);
		}

		#endregion

		#region Private Methods

		private static bool SandboxJsonExists ()
		{
			bool exists = false;

			string root = Utils.GetExternalStorageDirectory();
			string path = Path.Combine(root, SDK_TESTER_FILE_NAME);
			exists = File.Exists(path);

			return exists;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For each product, definitions are scanned until one has stored receipts; that set
		/// becomes the product's receipt and the break skips the remaining definitions. Products
		/// with no matches keep their current receipt.
		/// </summary>
		public void RefreshProductReceipts ()
		{
			if (null != m_Inventory)
			{
				System.Collections.Generic.IList<Products.StoreProduct> products = m_Inventory.Products;
				if (null != products)
				{
					for (int i = 0; i < products.Count; i++)
					{
						Products.StoreProduct product = products[i];
						if (null != product)
						{
							foreach (Products.StoreProductDefinition productDefinition in product.AllDefinitions)
							{
								string storeSpecificID = productDefinition.StoreSpecificID;
								if (!string.IsNullOrEmpty(storeSpecificID))
								{
									AmazonPurchaseReceipt[] receipts = m_Validator.GetReceipts(storeSpecificID);
									if (null != receipts && receipts.Length > 0)
									{
										product.Receipt = new AmazonAppReceipt(receipts);
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		#endregion

		#region Amazon Methods

		/// <summary>
		/// Returns null without extensions, so ValidatePurchase then compares receipt user IDs
		/// against null.
		/// </summary>
		private string GetAmazonUserID ()
		{
			string userID = null;

			if (null != m_Extensions)
			{
				userID = m_Extensions.amazonUserId;
			}

			return userID;
		}

		private void NotifyUnableToFulfillUnavailableProduct (string transactionID)
		{
			if (null != m_Extensions)
			{
				m_Extensions.NotifyUnableToFulfillUnavailableProduct(transactionID);
			}
		}

		#endregion
	}
}
