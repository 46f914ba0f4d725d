/*
 * Action button that, while its item is locked, swaps its action key to a locked key before firing
 * and shows a lock sprite. It subscribes to the store's purchase and restore events in Start and
 * unsubscribes in OnDestroy, refreshing the lock sprite whenever either succeeds.
 */
using TelraTia.UnityIAP;
using UnityEngine;
using TelraTia.UnityIAP.Products;
using TelraTia.PackDefinitionModule;

public class LockableActionUIButton : ActionUIButton 
{
	[SerializeField] protected string m_ItemID;
	[SerializeField] protected AlriLix m_Lock;

	[SerializeField] protected string m_LockedActionKey = "GO_TO_STORE";

	protected override void Start()
	{
		base.Start();

		InitializeLock();
	}

	protected override void OnDestroy()
	{
		if(!Store.IsInstanceNull)
		{
			Store.PurchaseSucceeded -= HandleOnPurchaseSucceeded;
			Store.PurchaseRestoreSucceeded -= HandleOnRestoreSucceeded;
		}

		base.OnDestroy();
	}

	public override void OnButtonFire()
	{
		if(!LockableItem.IsItemUnlocked(m_ItemID))
		{
			m_ActionKey = m_LockedActionKey;
		}

		base.OnButtonFire();
	}

	public void UpdateLock()
	{
		if(m_Lock != null)
		{
			bool isLocked = !LockableItem.IsItemUnlocked(m_ItemID);
			m_Lock.gameObject.SetActive(isLocked);
		}
	}

	protected void HandleOnPurchaseSucceeded(StoreProduct product)
	{
		UpdateLock();
	}

	protected void HandleOnRestoreSucceeded()
	{
		UpdateLock();
	}

	public virtual void InitializeLock()
	{
		Store.PurchaseSucceeded += HandleOnPurchaseSucceeded;
		Store.PurchaseRestoreSucceeded += HandleOnRestoreSucceeded;

		// With no item id the lock sprite keeps its scene state until a purchase or restore event
		// calls UpdateLock.
		if(!string.IsNullOrEmpty(m_ItemID))
		{
			UpdateLock();
		}
	}
}
