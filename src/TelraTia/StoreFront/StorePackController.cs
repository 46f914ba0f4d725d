/*
 * Links one purchasable pack object to the Unity IAP store utility and to observers such as buy
 * buttons and UI. A pack name comes from the serialized field, or from the GameObject name when
 * that is empty. The pack definition can deactivate the object. Store events are subscribed while
 * the object is enabled and removed when it is disabled. Purchase results are sent on to observers
 * as eSubjectNotifications values. Any store, focus or connectivity change calls the single
 * PackVisualUpdated delegate with the pack name.
 */
using System;
using System.Collections.Generic;
using TelraTia;
using TelraTia.PackDefinitionModule;
using UnityEngine;
using TelraTia.StoreFront;

namespace TelraTia.StoreFront
{
	public class StorePackController : SubjectObserver
	{
		/// <summary>
		/// Sent to observers through NotifyObservers. The explicit numbers keep each value stable
		/// if entries are reordered.
		/// </summary>
		public enum eSubjectNotifications
		{
			PURCHASE_INITIATED = 0,
      PURCHASE_COMPLETED = 1,
      PURCHASE_FAILED = 2,
      PURCHASE_CANCELLED = 3,
      PURCHASE_RESTRICTED = 4,
      RESTORE_INITIATED = 5,
      RESTORE_COMPLETED = 6,
      RESTORE_FAILED = 7,
      RESTORE_CANCELLED = 8
		}

		private const string DEBUG_TAG = "StoreFront";

    protected bool m_StoreItemSelected = false;

    protected bool m_StorePackDisabled = false;
    /// <summary>
    /// Holds a single delegate, so each assignment replaces the previous handler rather than adding
    /// one.
    /// </summary>
    public Action<string> PackVisualUpdated
    {
      get { return m_PackVisualUpdated; }
      set { m_PackVisualUpdated = value; }
    }
    public string ProductID { get { return GetPackName(); } }
    /// <summary>
    /// The setter re-reads the pack definition at once, so assigning a disabled pack deactivates
    /// this GameObject.
    /// </summary>
    public string PackName { get { return GetPackName(); } set { m_PackName = value; UpdateActiveState(); } }
    public bool StoreItemSelected { get { return m_StoreItemSelected; } set { m_StoreItemSelected = value; } }

    public bool StorePackDisabled { get { return m_StorePackDisabled;  } }

    [SerializeField]
    private string m_PackName = "";
    private Action<string> m_PackVisualUpdated;


    /// <summary>
    /// At this point m_PackName may still be empty, so the definition lookup goes through the
    /// GameObject-name fallback in GetPackName.
    /// </summary>
    protected virtual void Awake()
    {
        m_StorePackDisabled = false;
        UpdateActiveState();
    }

    /// <summary>
    /// Store data may have changed while the app was in the background, so the visual is refreshed
    /// on regaining focus or resuming.
    /// </summary>
    protected virtual void OnApplicationFocus(bool hasFocus)
    {
      if (hasFocus)
      {
        UpdatePackVisual();
      }
    }

    protected virtual void OnApplicationPause(bool isPaused)
    {
      if (!isPaused)
      {
        UpdatePackVisual();
      }
    }

    /// <summary>
    /// Subscriptions follow the enabled state, so an inactive pack gets no store or connectivity
    /// events.
    /// </summary>
    private void OnDisable()
    {
      UnregisterDelegates();
    }

    private void OnEnable()
    {
      RegisterDelegates();
    }

    protected override void Start()
    {
      base.Start();

      // Stores the resolved name back into the field so OnPurchaseSucceeded and UpdatePackVisual
      // compare and report the fallback name too.
      m_PackName = GetPackName();

      UpdatePackVisual();
    }

    /// <summary>
    /// Any notification from a StoreBuyButton starts a purchase of this pack; args is not
    /// inspected.
    /// </summary>
    public override void OnNotify(ISubject subject, object args)
    {
      base.OnNotify(subject, args);
      if (subject is StoreBuyButton)
      {
        OnBuyButtonClicked(ProductID);
      }
    }

    public void Purchase()
    {
      Purchase(ProductID);
    }



    protected virtual void OnBuyButtonClicked(string productID)
    {
      Purchase(productID);
    }

    protected virtual void OnRestorePurchasesInitiated()
    {
      NotifyObservers(eSubjectNotifications.RESTORE_INITIATED);
    }

    /// <summary>
    /// restoredProducts is not checked, so every subscribed pack notifies and refreshes on any
    /// restore.
    /// </summary>
    protected virtual void OnRestorePurchasesSucceeded(List<string> restoredProducts)
    {
      NotifyObservers(eSubjectNotifications.RESTORE_COMPLETED);
      UpdatePackVisual();
    }

    protected virtual void OnRestorePurchasesFailed()
    {
      NotifyObservers(eSubjectNotifications.RESTORE_FAILED);
    }

    protected virtual void OnRestorePurchasesCancelled()
    {
      NotifyObservers(eSubjectNotifications.RESTORE_CANCELLED);
    }

    protected virtual void OnPurchasesInitiated(string productID)
    {
      NotifyObservers(eSubjectNotifications.PURCHASE_INITIATED);
    }

    /// <summary>
    /// Reached only through OnPurchaseSucceeded, which filters by pack name.
    /// </summary>
    protected virtual void OnPurchasesSucceeded(string productID)
    {
      NotifyObservers(eSubjectNotifications.PURCHASE_COMPLETED);
      UpdatePackVisual();
    }

    /// <summary>
    /// Failure and cancellation events are not filtered by productID, so every enabled pack
    /// notifies its observers.
    /// </summary>
    protected virtual void OnPurchasesFailed(string productID)
    {
      NotifyObservers(eSubjectNotifications.PURCHASE_FAILED);
    }

    protected virtual void OnPurchasesCancelled(string productID)
    {
      NotifyObservers(eSubjectNotifications.PURCHASE_CANCELLED);
    }

    protected virtual void OnProductStoreCountryUpdated(string storeCountry)
    {
      UpdatePackVisual();
    }


    protected virtual void OnInternetStatusChanged(bool isReachable)
    {
      UpdatePackVisual();
    }

    protected virtual void UpdatePackVisual()
    {
      if (m_PackVisualUpdated != null)
      {
        m_PackVisualUpdated(m_PackName);
      }
    }
    #region Private Methods

    /// <summary>
    /// Example: with an empty field on an object named "GoldPack", the result is "GoldPack" and a
    /// warning is logged. If both are empty, the empty value is returned without a warning.
    /// </summary>
    private string GetPackName()
    {
      string packName = m_PackName;

      if (string.IsNullOrEmpty(packName))
      {
        //If the designer hasn't put in a PackID, use the Game Object name
        packName = gameObject.name;
        if (!string.IsNullOrEmpty(packName))
        {
          Debudge.LogWarningFormat(DEBUG_TAG, "m_PackName is undefined. Defaulting to \"{0}\" (GameObject name).", packName);
        }
      }

      return packName;
    }
    private void Purchase(string productID)
    {
      Singleton<StoreFrontUnityIAPUtility>.Instance.Purchase(productID);
    }

    private void RegisterDelegates()
    {
      // Each handler added here must be removed in UnregisterDelegates, or a disabled pack keeps
      // receiving events.
      Singleton<StoreFrontUnityIAPUtility>.Instance.CountryCodeChanged += OnProductStoreCountryUpdated;
      Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseCancelled += OnPurchasesCancelled;
      Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseFailed += OnPurchasesFailed;
      Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestoreSucceeded += OnRestorePurchasesSucceeded;
      Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestricted += OnPurchaseRestricted;
      Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
      Singleton<StoreFrontUnityIAPUtility>.Instance.StatusUpdated += OnStoreStatusUpdated;
      Singleton<StoreFrontUnityIAPUtility>.Instance.ProductRetrievalSuccess += OnProductRetrievalSuccess;
      RenmeRio.Instance.RegisterCallback(OnInternetStatusChanged);
    }

    private void UnregisterDelegates()
    {
      // The IsInstanceNull checks mean disabling a pack goes through Instance only when an
      // instance exists.
      if (!Singleton<StoreFrontUnityIAPUtility>.IsInstanceNull)
      {
        Singleton<StoreFrontUnityIAPUtility>.Instance.CountryCodeChanged -= OnProductStoreCountryUpdated;
        Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseCancelled -= OnPurchasesCancelled;
        Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseFailed -= OnPurchasesFailed;
        Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestoreSucceeded -= OnRestorePurchasesSucceeded;
        Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestricted -= OnPurchaseRestricted;
        Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
        Singleton<StoreFrontUnityIAPUtility>.Instance.StatusUpdated -= OnStoreStatusUpdated;
        Singleton<StoreFrontUnityIAPUtility>.Instance.ProductRetrievalSuccess -= OnProductRetrievalSuccess;
      }

      if (!RenmeRio.IsInstanceNull)
      {
        RenmeRio.Instance.UnRegisterCallback(OnInternetStatusChanged);
      }
    }

    private void OnPurchaseRestricted()
    {
      NotifyObservers(eSubjectNotifications.PURCHASE_RESTRICTED);
    }

    private void OnPurchaseSucceeded(string productID)
    {
      // Exact, case-sensitive match against the name resolved in Start.
      if (productID == m_PackName)
      {
        OnPurchasesSucceeded(productID);
      }
    }

    private void OnStoreStatusUpdated()
    {
      UpdatePackVisual();
    }

    private void OnProductRetrievalSuccess()
    {
      UpdatePackVisual();
    }

    private void UpdateActiveState()
    {
      // A pack missing from the definition leaves m_StorePackDisabled and the active state
      // unchanged.
      Pack pack = Singleton<PackDefinition>.Instance.GetPack(PackName);
      if (pack != null)
      {
        // If pack doesn't exist in the list consider it enabled
        m_StorePackDisabled = pack.IsDisabled;

        gameObject.SetActive(!m_StorePackDisabled);
      }
    }
    #endregion
	}

}
