/*
 * Relays in-app store events and store UI input for one pack to this controller's observers as
 * eSubjectNotifications. Awake subscribes eight InAppStore events, and OnDestroy removes them
 * while the store instance still exists. OnNotify takes two kinds of sender: a View or
 * ViewComponent whose arguments name the selected product, which marks this pack selected, and a
 * PurchaseButton whose fire state starts a buy or join. The Pack property looks up the store
 * product lazily, using this GameObject's name as the product key.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackController : SubjectObserver 
{
	public enum eButtonIDs
	{
		BUY,
		JOIN
	};
	
	public enum eSubjectNotifications
	{
		SCENE_TRANSITION_COMPLETED,
		PACK_INITIALIZED,
		JOIN_INITIATED,
		PURCHASE_INITIATED,
		PURCHASE_COMPLETED,
		PURCHASE_FAILED,
		PURCHASE_CANCELLED,
		PURCHASE_RESTRICTED,
		RESTORE_INITIATED,
		RESTORE_COMPLETED,
		RESTORE_FAILED,
		RESTORE_CANCELLED
	};
	
    /// <summary>
    /// Cached product; it stays null until the first successful Pack lookup or an explicit set.
    /// </summary>
    private UnlockableInAppStoreProduct m_Pack;
	/// <summary>
	/// Set true only by OnNotify when a view reports this pack's product, and cleared in OnDestroy;
	/// StoreScrollData reads it to choose the order in which packs are laid out.
	/// </summary>
	private bool m_StoreItemSelected;
	
	public UnlockableInAppStoreProduct Pack
	{
	    get
	    {
	        // A failed lookup leaves m_Pack null, so each later get repeats the lookup and logs
	        // the error again.
	        if (m_Pack == null) 
			{   
				m_Pack = InAppStore.Instance.GetUnlockableProduct(name); 
				if (m_Pack == null) 
				{
		            Debug.LogError(name + " is not a valid Downloadable Store Product name.");
				}
			}
   	        return m_Pack;
	    }
	    set
		{
		    m_Pack = value;
		}
	}
	
	public bool StoreItemSelected
	{
	    get { return m_StoreItemSelected; }
	    set { m_StoreItemSelected = value; }
	}
	
    // Regierstations, Intializations, etc:
    void Awake() 
	{	
		RegisterSubjectsList();
				
		// Every handler added here is removed in OnDestroy, so the two lists must be kept as
		// matching pairs.
		InAppStore.Instance.m_RestoreInitiated += OnRestorePurchasesInitiated;
		InAppStore.Instance.m_RestoreSucceeded += OnRestorePurchasesSucceeded;
		InAppStore.Instance.m_RestoreFailed += OnRestorePurchasesFailed;
		InAppStore.Instance.m_RestoreCancelled += OnRestorePurchasesCancelled;
		
		InAppStore.Instance.m_PurchaseInitiated += OnPurchasesInitiated;
		InAppStore.Instance.m_PurchaseSucceeded += OnPurchasesSucceeded;
		InAppStore.Instance.m_PurchaseFailed += OnPurchasesFailed;
		InAppStore.Instance.m_PurchaseCancelled += OnPurchasesCancelled;
	}

	/// <summary>
	/// Left empty without calling base, so the base class's Start logic does not run for this
	/// controller.
	/// </summary>
	protected override void Start()
	{
	}

    protected override void OnDestroy()
    {
		base.OnDestroy();
		
		m_StoreItemSelected = false;
		StopAllCoroutines();
		
		// Checked first so that unsubscribing does not go through Instance once the store reports
		// no instance.
		if (!InAppStore.IsInstanceNull)
    	{
           	InAppStore.Instance.m_RestoreInitiated -= OnRestorePurchasesInitiated;
			InAppStore.Instance.m_RestoreSucceeded -= OnRestorePurchasesSucceeded;
			InAppStore.Instance.m_RestoreFailed -= OnRestorePurchasesFailed;
			InAppStore.Instance.m_RestoreCancelled -= OnRestorePurchasesCancelled;
			
			InAppStore.Instance.m_PurchaseInitiated -= OnPurchasesInitiated;
			InAppStore.Instance.m_PurchaseSucceeded -= OnPurchasesSucceeded;
			InAppStore.Instance.m_PurchaseFailed -= OnPurchasesFailed;
			InAppStore.Instance.m_PurchaseCancelled -= OnPurchasesCancelled;
		}
    }
	
	/// <summary>
	/// StoreScrollData calls this for every pack during FeedComponentList, and again for the
	/// all-packs item when it marks that item unlocked.
	/// </summary>
	public virtual void InitPack()
	{
		NotifyObservers(eSubjectNotifications.PACK_INITIALIZED);
	}
		
    // Pack Button actions:
    virtual protected void OnBuyButtonClicked(string packName)
    {
		// Purchase can be restricted by an external 'billing restriction', such as parental controls on iOS
		if (InAppStore.Instance.IsPurchaseRestricted ()) {
			// When restricted, Buy is never called; observers get only the restriction notice.
			NotifyObservers (eSubjectNotifications.PURCHASE_RESTRICTED);
		} else {
			// The outcome comes back later through the OnPurchases callbacks subscribed in Awake.
			InAppStore.Instance.Buy (packName);
		}
	}

    virtual protected void OnJoinButtonClicked()
    {
		NotifyObservers(eSubjectNotifications.JOIN_INITIATED);
	}
	
    // InAppStore callbacks:
    protected virtual void OnRestorePurchasesInitiated()
    {
		NotifyObservers(eSubjectNotifications.RESTORE_INITIATED);
    }

    /// <summary>
    /// The restored names are not forwarded; observers receive only the notification value.
    /// </summary>
    protected virtual void OnRestorePurchasesSucceeded(List<string> restoredProductNames)
    {
		NotifyObservers(eSubjectNotifications.RESTORE_COMPLETED);
    }

    protected virtual void OnRestorePurchasesFailed()
    {
		NotifyObservers(eSubjectNotifications.RESTORE_FAILED);
    }
	
    protected virtual void OnRestorePurchasesCancelled()
    {
		NotifyObservers(eSubjectNotifications.RESTORE_CANCELLED);
    }
	
	/// <summary>
	/// The product name is ignored here and in the other purchase callbacks, so every subscribed
	/// controller notifies its observers for every store purchase event.
	/// </summary>
	protected virtual void OnPurchasesInitiated(string productName)
	{
		NotifyObservers(eSubjectNotifications.PURCHASE_INITIATED);
    }

    protected virtual void OnPurchasesSucceeded(string productName)
    {
		NotifyObservers(eSubjectNotifications.PURCHASE_COMPLETED);
    }

    protected virtual void OnPurchasesFailed(string productName)
    {
		NotifyObservers(eSubjectNotifications.PURCHASE_FAILED);
    }
	
    protected virtual void OnPurchasesCancelled(string productName)
    {
		NotifyObservers(eSubjectNotifications.PURCHASE_CANCELLED);
    }
	
	public override void OnNotify (ISubject aSubject, object aArgs)
	{
		// Listen to the user selecting this item in the StoreTopDownView
		if(aSubject is View || aSubject is ViewComponent)
		{
			// The cast requires view senders to pass a Dictionary<string, object>; any other
			// argument type throws InvalidCastException.
			Dictionary<string, object> args = (Dictionary<string, object>)aArgs;
			
			// First, check if there is no product
			if(!args.ContainsKey("Product"))
			{
				// Notify observers that the store tranition is DONE
				NotifyObservers(eSubjectNotifications.SCENE_TRANSITION_COMPLETED);
				// Without a Product key the transition counts as finished, but nothing is
				// selected.
				return;
			}
			
			// At this point we know that product != null
			string product = (string)args["Product"];
			// Only the controller whose product matches reacts; the others neither select
			// themselves nor notify.
			if(product == Pack.ProductName)
			{
				// Change the state of this item
				m_StoreItemSelected = true;
				
				// Notify observers that the store tranition is DONE
				NotifyObservers(eSubjectNotifications.SCENE_TRANSITION_COMPLETED);
			}	
		}
			
		// Listen to changes in the state of the CTA Button
		else if(aSubject is PurchaseButton)
		{
			// The argument is unboxed as an int and converted to ButtonState; only ButtonFire
			// leads to an action, and other states are ignored.
			ButtonComponent.ButtonState state = (ButtonComponent.ButtonState)(int)aArgs;

			// Check if the button was Unpressed AFTER being fired
			if(state == ButtonComponent.ButtonState.ButtonFire)
			{			
				// Perform the internal callbacks for the pressed button
				switch(((PurchaseButton)aSubject).m_PackButtonID)
				{
					// The buy uses this controller's own product, whichever button sent the
					// notice.
					case eButtonIDs.BUY:
						OnBuyButtonClicked(Pack.ProductName);
						break;
					case eButtonIDs.JOIN:
						OnJoinButtonClicked();
						break;
				}
			}
		}
	}
}
