using System;
using Landano;
using TelraTia.StoreFront.Configurations;
using TelraTia.UnityIAP.UI;
using TelraTia.UnityIAP;
using TelraTia.PackDefinitionModule;
using TelraTia.AgeGates;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using TelraTia;

/// <summary>
/// Used for when a user requires an age gate do make the purchase.
/// </summary>
public static class StoreCallbacks
{
	public static void PurchaseRestricted() {
		// Default to no op in case the game is not using age gate
	}
	public static void InternetNotReachable() {
		// Default to no op in case the game is not using custom notifications
	}
	public static void TriggerAgeGate(System.Action ageGateBuyCallback) {
		// Custom Age Gate handling
		AgeGateBuilder ageGateBuilder = new AgeGateBuilder();
		ageGateBuilder.Closed += ( AgeGate.eResult result ) => {
			switch( result ) {
				case AgeGate.eResult.SUCCESS:
					ageGateBuyCallback();
					break;
			}
		};
		ageGateBuilder.ShowAgeGate();
	}
}

namespace TelraTia.StoreFront
{
	/// <summary>
	/// Store buy button.
	/// </summary>
	public class StoreBuyButton : SubjectObserver
	{
		/// <summary>
		/// Token retrieved from the device which indicates it is unsupported for purchase.
		/// </summary>
		private const string AMAZON_UNDERGROUND_IDENTIFIER = "Underground";
		/// <summary>
		/// Debug tag.
		/// </summary>
		private const string DEBUG_TAG = "StoreFront";

		[Header("Generic")]
		[SerializeField] protected StorePackController m_PackController;
		[SerializeField] protected GameObject m_Checkmark;
		[SerializeField] protected UIButton m_Button;

		[Header("Price Tag")]
		[SerializeField] protected GameObject m_PriceTag;
		[SerializeField] protected BoundedText m_PriceTagText;

		[Header("Sale Tag")]
		[SerializeField] protected GameObject m_SaleTag;
		[SerializeField] protected BoundedText m_SaleTagText;

		[Header("Discounted Price Tag")]
		[SerializeField] protected BoundedText m_OriginalPriceText;
		[SerializeField] protected LineRenderer m_OriginalPriceCrossout;

		[Header("Discount Tag")]
		[SerializeField] protected GameObject m_DiscountTag;
		[SerializeField] protected BoundedText m_DiscountTagText;

		/** Name of the action that will trigger on age gate failure*/
		[SerializeField] protected string m_AgeGateFailedAction = string.Empty;

		[Header("Localization")]
		/** Key of the localized string that should appear within the buy button when the user is able to purchase the pack. */
		[SerializeField] protected string m_ButtonLocalizationKey = "STORE_BUY_BTN";
		/** Key of the localized string that should appear within the buy button when the pack is acquired from Amazon Underground. */
		[SerializeField] protected string m_ButtonFreeLocalizationKey = "STORE_FREE_MSG";

        private bool m_IsAgeGateEnabled = true;

        public bool IsAgeGateEnabled
        {
            get { return m_IsAgeGateEnabled; }
            set { m_IsAgeGateEnabled = value; }
        }

		//======================================== Event Methods ========================================//

		protected virtual void Awake()
		{
			// Callbacks.
			if (m_PackController != null)
			{
				m_PackController.PackVisualUpdated += UpdateVisuals;
			}

			if (m_Button != null)
			{
				m_Button.RegisterObserver(this);
			}

			RegisterInternetReachabilityCallback();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Callbacks.
			if (m_PackController != null)
			{
				m_PackController.PackVisualUpdated -= UpdateVisuals;
			}

			if (m_Button != null)
			{
				m_Button.UnregisterObserver(this);
			}

			UnregisterInternetReachabilityCallback();
		}

		private void OnDisable()
		{
			// Disregard changes does not need to occur if product updates aren't possible.
			if (Singleton<StoreFrontUnityIAPUtility>.IsInstanceNull == false)
			{
				Singleton<StoreFrontUnityIAPUtility>.Instance.ProductsUpdated -= OnProductsUpdated;
			}
		}

		private void OnEnable()
		{
			Singleton<StoreFrontUnityIAPUtility>.Instance.ProductsUpdated += OnProductsUpdated;
		}

		//======================================== Methods ========================================//

		/// <summary>
		/// Buys the product.
		/// </summary>
		protected virtual void BuyProduct()
		{
			if (m_PackController != null)
			{
				StoreEventNotifications.CanShowNotifications = true;
				m_PackController.Purchase();
			}
			else
			{
				Debudge.LogError(DEBUG_TAG, "m_PackController is null.");
			}
		}

		protected virtual void AgeGateFailed() {
			if (!string.IsNullOrEmpty(m_AgeGateFailedAction)) {
				FlowManager.Instance.TriggerAction(m_AgeGateFailedAction, null, null, LoadSceneMode.Additive);
			}
		}

		/// <summary>
		/// Called when the buy button is clicked.
		/// </summary>
		/// <param name="pack">Pack.</param>
		protected virtual void OnBuyButtonClicked(string packName)
		{
			if (RenmeRio.Instance.IsInternetReachable)
			{
				TriggerBuyAction();
			}
			else
			{
				ShowInternetUnreachableNotification();
			}
		}

		/// <summary>
		/// Called when the internet availability changes.
		/// </summary>
		/// <param name="isReachable">Is reachable.</param>
		protected virtual void OnInternetStatusChanged(bool isReachable)
		{
			SetupBuyButton(m_PackController.ProductID);
		}

		protected virtual void ToggleButtonVisibility(bool isLocked)
		{
			if (m_Button != null)
			{
				m_Button.SetActive(isLocked);
			}

			if (m_PriceTag != null)
			{
				m_PriceTag.SetActive(isLocked);
			}

			if (m_Checkmark != null)
			{
				m_Checkmark.SetActive(!isLocked);
			}
		}

		protected virtual void ToggleSaleTagVisibility(bool isOnSale)
		{
			if (m_SaleTag != null)
			{
				m_SaleTag.SetActive(isOnSale);
			}
		}

		/// <summary>
		/// Updates the visuals based upon the current pack's state.
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		protected virtual void UpdateVisuals(string productID)
		{
			bool isPackPurchasable = IsPackPurchasable(productID);

			ToggleButtonVisibility(isPackPurchasable);
			ToggleSaleTagVisibility(StoreFrontConfiguration.Instance.ShouldDisplaySaleTags && isPackPurchasable && IsOnSale(productID));
			SetupBuyButton(productID);
		}

		/// <summary>
		/// Sets up the buy button.
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		protected virtual void SetupBuyButton(string productID)
		{
			// Always display 'Free' if coming from Amazon Underground.
			if (IsAmazonUnderground())
			{
				// Override with FREE text.
				string buyText = GetLocalizedString(m_ButtonFreeLocalizationKey);
				SetPriceTagText(buyText);
			}
			else
			{
				if (IsInternetReachable() == true && IsPurchasable(productID) == true)
				{
					string originalPriceString = null;
					int discount = 0;

					// If the product is on sale, determine what additional information is needed to display the status of the product.
					if (IsOnSale(productID) == true && ShouldDisplayDiscounts(productID) == true)
					{
						discount = GetDiscountPercentage(productID);
						originalPriceString = GetOriginalPriceString(productID);
					}

					string priceString = GetPriceString(productID);

					UpdateBuyText(priceString, originalPriceString, discount);
				}
				else
				{
					string buyText = GetLocalizedString(m_ButtonLocalizationKey);
					// No price because the internet is unreachable or we're on a platform where pricing is restricted (like iOS China).
					UpdateBuyText(buyText, null, 0);
				}
			}
		}

		/// <summary>
		/// Updates the buy text with the desired pricing and discount data.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="originalPrice">Original price.</param>
		/// <param name="discount">Discount.</param>
		protected virtual void UpdateBuyText(string text, string originalPrice, int discount)
		{
			string productID = m_PackController.ProductID;

			SetPriceTagText(text);

			bool displayDiscount = false;
			bool displayOriginalPrice = false;

			SetDiscountTagActive(displayDiscount);
			SetOriginalPriceActive(displayOriginalPrice);
		}

		/// <summary>
		/// Sets the original price active.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		protected virtual void SetOriginalPriceActive(bool isActive)
		{
			if (m_OriginalPriceText != null)
			{
				m_OriginalPriceText.gameObject.SetActive(isActive);
			}
		}

		protected virtual bool IsPackPurchasable(string productID)
		{
			return PackStoreUtility.IsPackPurchasable(productID, false);
		}

		//======================================== Event Responses ========================================//

		public override void OnNotify(ISubject aSubject, object aArgs)
		{
			base.OnNotify(aSubject, aArgs);

			if (m_Button.IsFired(aSubject, aArgs) == true)
			{
				OnBuyButtonClicked(m_PackController.ProductID);
			}
		}

		//======================================== Static Methods ========================================//

		/// <summary>
		/// Implements a strike-through by the use of a line-renderer which simulates a line being drawn through the given text.
		/// 
		/// This is required because UGUI does not inherently support strike-through.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="lineRenderer">Line renderer.</param>
		private static void FakeStrikethrough(BoundedText text, LineRenderer lineRenderer)
		{
			if (lineRenderer != null && text != null)
			{
				Renderer textRenderer = text.GetComponent<Renderer>();

				float x = (textRenderer.bounds.extents.x * 1.2f) / Mathf.Clamp(textRenderer.transform.lossyScale.x, 0.01f, float.MaxValue);
				Vector3 left = new Vector3(-x, 0, 0);
				Vector3 right = new Vector3(x, 0, 0);

				lineRenderer.SetPosition(0, left);
				lineRenderer.SetPosition(1, right);
			}
		}

		private static string GetLocalizedString(string key)
		{
			string value;

			value = LocalizationManager.Instance.GetLocalizedString(key);

			return value;
		}

		private static bool IsAmazonUnderground()
		{
			bool value = false;

			return value;
		}

		private static bool IsInternetReachable()
		{
			bool value;

			value = RenmeRio.Instance.IsInternetReachable;

			return value;
		}

		private static void LogMissingDefineWarning(string define)
		{
			Debudge.LogWarningFormat(DEBUG_TAG, "{0} is undefined.", define);
		}

		private void RegisterInternetReachabilityCallback()
		{
			RenmeRio.Instance.RegisterCallback(OnInternetStatusChanged);
		}

		private static bool ShouldDisplayAgeGate(bool isEnabled)
		{
			bool returnValue;

			returnValue = StoreFrontConfiguration.Instance.ShouldDisplayAgeGate;
			returnValue &= isEnabled;

			return returnValue;
		}

		private static void TriggerAgeGate(Action onSuccess, Action onFailure)
		{
			// Custom Age Gate handling
			AgeGateBuilder ageGateBuilder = new AgeGateBuilder();
			ageGateBuilder.Succeeded += onSuccess;
			ageGateBuilder.Failed += onFailure;
			ageGateBuilder.ShowAgeGate();
		}

		/// <summary>
		/// Raises the products updated event.
		/// </summary>
		private void OnProductsUpdated()
		{
			if (m_PackController != null)
			{
				SetupBuyButton(m_PackController.ProductID);
			}
		}

		/// <summary>
		/// Undoes the registration of the internet reachability callback method.
		/// </summary>
		private void UnregisterInternetReachabilityCallback()
		{
			if (RenmeRio.IsInstanceNull == false)
			{
				RenmeRio.Instance.UnRegisterCallback(OnInternetStatusChanged);
			}
		}

		/// <summary>
		/// Sets the discount tag active.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetDiscountTagActive(bool isActive)
		{
			if (m_DiscountTag != null)
			{
				m_DiscountTag.SetActive(isActive);

				if (m_DiscountTagText != null)
				{
					m_DiscountTagText.gameObject.SetActive(isActive);
				}
			}
		}

		/// <summary>
		/// Sets the price tag text.
		/// </summary>
		/// <param name="text">Text.</param>
		private void SetPriceTagText(string text)
		{
			if (m_PriceTagText != null)
			{
				m_PriceTagText.UpdateText(text);
			}
		}

		private void TriggerBuyAction()
		{
			if (ShouldDisplayAgeGate(m_IsAgeGateEnabled))
			{
				TriggerAgeGate(BuyProduct, AgeGateFailed);
			}
			else
			{
				BuyProduct();
			}
		}

		//======================================== StoreFrontUnityIAPUtility Accessors ========================================//

		/// <summary>
		/// Gets the discount percentage for the given product.
		/// </summary>
		/// <returns>The discount percentage.</returns>
		/// <param name="productID">Product identifier.</param>
		private static int GetDiscountPercentage(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.GetDiscountPercentage(productID);
		}
		/// <summary>
		/// Gets the original price string.
		/// </summary>
		/// <returns>The original price string.</returns>
		/// <param name="productID">Product identifier.</param>
		private static string GetOriginalPriceString(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.GetOriginalPriceString(productID);
		}
		/// <summary>
		/// Gets the discounted price of the given product.
		/// </summary>
		/// <returns>The price.</returns>
		/// <param name="productID">Product identifier.</param>
		private static double GetPrice(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.GetPrice(productID);
		}
		/// <summary>
		/// Gets the price string for the given product.
		/// </summary>
		/// <returns>The price string.</returns>
		/// <param name="productID">Product identifier.</param>
		private static string GetPriceString(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.GetPriceString(productID);
		}
		/// <summary>
		/// Determines whether or not the product is able to be purchased.
		/// </summary>
		/// <returns><c>true</c> purchasable; otherwise; <c>false</c>.</returns>
		/// <param name="productID">Product identifier.</param>
		private static bool IsPurchasable(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.IsPurchasable(productID);
		}
		/// <summary>
		/// Determines whether or not the product is available pending a discount.
		/// </summary>
		/// <returns><c>true</c> product is on sale; otherwise, <c>false</c>.</returns>
		/// <param name="productID">Product identifier.</param>
		private static bool IsOnSale(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.IsOnSale(productID);
		}
		/// <summary>
		/// Indicates whether or not the store menu should display discounting information.
		/// </summary>
		/// <returns><c>true</c> if should display discounts the specified productID; otherwise, <c>false</c>.</returns>
		/// <param name="productID">Product identifier.</param>
		private static bool ShouldDisplayDiscounts(string productID)
		{
			return Singleton<StoreFrontUnityIAPUtility>.Instance.ShouldDisplayDiscounts(productID);
		}

		/// <summary>
		/// Shows the internet unreachable notification.
		/// </summary>
		private static void ShowInternetUnreachableNotification()
		{
			// Required behaviors when purchasing content while internet is unreachable.
			IStoreEventNotification notification = StoreEventNotifications.InternetUnreachable;

			// When the notification is able to be displayed; display it.
			if (notification != null && notification.ShouldBeDisplayed)
			{
				notification.Show();
			}
		}
	}
}
