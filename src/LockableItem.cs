using UnityEngine;

/// <summary>
/// Script that controls the locked/unlocked state of an item in the store/gallery/modals and prevents any
/// locked elements from being saved/used.
/// 
/// Attach to any GameObject that should be locked/unlocked 
/// </summary>
public class LockableItem : MonoBehaviour
{
	/// <summary>
	/// Lock state as reported by GetState; it is derived from the pack, not stored.
	/// </summary>
	public enum eStates{
		UNLOCKED, LOCKED
	}
	/********************************** CONSTANTS ***********************************/
	
	public const string LOCK_PREFAB = "Prefabs/LockIcon";
	public const float LOCK_SCALE_FACTOR = 1f;	//The amount to adjust the scale of the lock icon
	
	/********************************** VARIABLES ***********************************/
	protected string m_PackName;
	protected GameObject m_Icon;

	protected ScrollDataItem m_ScrollDataItem;
	
	/// <summary>
	/// When false, InitializeLock must be called from outside, or the item never subscribes to
	/// purchase events and never shows its lock state.
	/// </summary>
	public bool m_IsLoadedOnAwake = true;
		
	private static  Vector3 DEFAULT_OFFSET = new Vector3(35f, -15f, -4f);
	/********************************** FUNCTIONS ***********************************/
	
	/// <summary>
	/// Initialize the lock on start if the item is set to load immediately
	/// </summary>
	private void Start()
	{
		if(m_IsLoadedOnAwake)
		{
			InitializeLock();
		}		
	}

	/// <summary>
	/// Unsubscribes so the store does not call back into a destroyed item.
	/// </summary>
	private void OnDestroy()
	{
		// If InAppStore is destroyed before we are destroyed, don't call it as we leave the app.
		if(!InAppStore.IsInstanceNull)
		{
			InAppStore.Instance.m_PurchaseSucceeded -= HandleOnPurchaseSucceeded;
			InAppStore.Instance.m_RestoreSucceeded -= HandleOnRestoreSucceeded;
		}

		// Forgot prefab ref.
		m_Icon = null;
		m_ScrollDataItem = null;
	}
	/// <summary>
	/// Use this to show the lock if this item is locked
	/// </summary>
	public void UpdateLock()
	{
		// The first check catches a destroyed Unity object, since its overloaded == compares equal
		// to null.
		if(this == null || gameObject == null)
		{
			return;
		}

		// Inactive items are skipped; they update again when something calls UpdateLock after they
		// are activated.
		if(!gameObject.activeInHierarchy) return;
		
		//If this item is unlocked, do nothing
		if(IsPackUnlocked(m_PackName)){
			SetAsUnlocked();
		}
		else
		{
			SetAsLocked();
		}
	}
	
	public eStates GetState(){
		eStates state = eStates.LOCKED;
		if(IsPackUnlocked(m_PackName)){
			state = eStates.UNLOCKED;
		}
		return state;
	}
	
	/// <summary>
	/// This item is locked, hide the icon and restore the item's alpha
	/// </summary>
	protected virtual void SetAsLocked()
	{
		// In the shown code the locked state looks the same as the unlocked one (icon hidden,
		// alpha 1); subclasses can override it to show a lock.
		if(m_Icon != null) m_Icon.SetActive(false);
		if(m_ScrollDataItem != null) {
			m_ScrollDataItem.m_ToBeDisplayed.ChangeShaderMainColorAlpha(1f);
		}
	}

	/// <summary>
	/// This item is unlocked, hide the lock, enable the item, etc
	/// </summary>
	public virtual void SetAsUnlocked()
	{
		if(m_Icon != null) m_Icon.SetActive(false);
		if(m_ScrollDataItem != null) {
			m_ScrollDataItem.m_ToBeDisplayed.ChangeShaderMainColorAlpha(1f);
		}
	}	
	
	/// <summary>
	/// Initializes the item to the state it would be in on instantiation
	/// </summary>
	public virtual void InitializeLock()
	{
		// Subscribes on every call, so calling this more than once adds duplicate handlers.
		InAppStore.Instance.m_PurchaseSucceeded += HandleOnPurchaseSucceeded;
		InAppStore.Instance.m_RestoreSucceeded += HandleOnRestoreSucceeded;
		m_ScrollDataItem = GetComponentInChildren<ScrollDataItem>();
		if(m_ScrollDataItem == null)
		{
			m_ScrollDataItem = gameObject.GetComponentInParent<ScrollDataItem>();
		}
		
		// An item with an empty item id stays subscribed but never gets a pack name or lock state.
		if( m_ScrollDataItem != null &&  string.IsNullOrEmpty( m_ScrollDataItem.m_ItemId ) )
		{
			return;
		}
		
		if(m_ScrollDataItem != null)
		{
			// The pack name is the enum value's ToString, so it must match the store product names
			// exactly.
			m_PackName = PackDefinition.Instance.GetPackForItem(m_ScrollDataItem.m_ItemId).ToString();
			UpdateLock();
		}
	}
	
	/// <summary>
	/// Determines whether this item should be unlocked or not
	/// </summary>
	public static bool IsItemUnlocked(string itemId)
	{
		string packName = PackDefinition.Instance.GetPackForItem(itemId).ToString();
		
		bool bIsUnlocked = false;
		
		//If the item is inside a pack, check if that pack is unlocked
		if(!string.IsNullOrEmpty(packName) && IsPackUnlocked(packName))
		{
			bIsUnlocked = true;
		}
		
		return bIsUnlocked;
	}
	
	/// <summary>
	/// Determines whether a pack is unlocked based on various criteria
	/// </summary>
	public static bool IsPackUnlocked(string packName)
	{
		bool bIsUnlocked = false;
		bool bProductUnlocked = ( InAppStore.Instance.IsProductUnlocked(packName) || PackDefinition.Instance.IsPackFree(packName) );	//If the pack has been purchased OR the pack is free, allow it to be unlocked
		bool bNonStorePack = ( InAppStore.Instance.GetProduct(packName) == null ); //If the the product isn't an IAP, allow it to be unlocked
		
		//If the Unlock All product was purchased and it unlocks this pack, allow it to be unlocked
		bool bFreePack = ( InAppStore.Instance.IsProductUnlocked( "UnlockAll" ) && InAppStore.Instance.GetUnlockableProduct("UnlockAll").ProductNamesToUnlock.Contains( packName ) ); 
		
		//If all paid packs are unlocked, treat ALL of them as free
		bool bUnlockAll = true;
		
		//Check if every paidpack is unlocked
		foreach(PackDefinitionData data in GameConstants.PAID_PACKS)
		{
			string packname = data.ToString();
			if(!PackDefinition.Instance.IsPackFree(packname))
			{
				//One paid pack isn't unlocked, so don't treat any paid packs as free		
				bUnlockAll = (InAppStore.Instance.IsProductUnlocked(packname));
				if(!bUnlockAll)
				{
					break;
				}
			}
		}
		
		//If any of the above conditions apply, mark this item as unlocked
		if( bProductUnlocked || bNonStorePack || bFreePack || bUnlockAll )
		{
			bIsUnlocked = true;
		}
		
		return bIsUnlocked;
	}

	/// <summary>
	/// Ensures the packname is correct in case item was repurposed in editor
	/// 
	/// Note:  Currently only altered by outside scripts
	/// 10/20/14 -- UpdateLock() is now called by LockableItemResponder when an item
	/// is toggled on
	/// </summary>
	public void UpdatePackName()
	{
		// Throws if m_ScrollDataItem has not been set yet by InitializeLock.
		m_PackName = PackDefinition.Instance.GetPackForItem(m_ScrollDataItem.m_ItemId).ToString();
	}
	protected void HandleOnPurchaseSucceeded(string productName)
	{
		UpdateLock();
	}

	protected void HandleOnRestoreSucceeded(System.Collections.Generic.List<string> productNames) 
	{
		UpdateLock();
	}
	/// <summary>
	/// Reuses an existing instance when there is one. A new instance is placed under the displayed
	/// item at DEFAULT_OFFSET, or at this object's origin when there is no ScrollDataItem. If the
	/// prefab does not load, instance stays null.
	/// </summary>
	protected void SetAsIcon(ref GameObject instance, string prefabPath, bool scale = false)
	{
		SetAsUnlocked();
		if(instance == null)
		{
			Object prefab = Resources.Load(prefabPath);
			if(prefab == null)
			{
				return;
			}
			instance = Instantiate(prefab) as GameObject;
			if(m_ScrollDataItem != null)
			{
				instance.transform.parent = m_ScrollDataItem.m_ToBeDisplayed.transform;
			    instance.gameObject.layer = m_ScrollDataItem.gameObject.layer;
			    instance.transform.localPosition = DEFAULT_OFFSET;
				// With LOCK_SCALE_FACTOR at 1, scale=true keeps the prefab's own scale, while
				// false resets it to one.
				instance.transform.localScale = scale ? LOCK_SCALE_FACTOR * instance.transform.localScale : Vector3.one;
			    instance.transform.localEulerAngles = Vector3.zero;			
			}
			else
			{
				instance.transform.parent = transform;
			    instance.gameObject.layer = gameObject.layer;
			    instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale = scale ? LOCK_SCALE_FACTOR * instance.transform.localScale : Vector3.one;
			    instance.transform.localEulerAngles = Vector3.zero;			
			}
			prefab = null;
		}
		else
		{
			instance.SetActive(true);
		}
	}
}
