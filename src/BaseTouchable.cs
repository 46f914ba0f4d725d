using UnityEngine;

public class BaseTouchable : Subject {
	public enum BaseTouchableState {
		isActive = 0,
		isDeactive
	}

	[SerializeField]
	protected bool m_IsActive = true;
	public BaseTouchableState m_State;

	//
	// Overriding control protected variables
	//
	protected bool m_activeStateOverride;
	protected int m_objKey = -1;
	protected int m_groupKey = -1;

	private bool isTouchLocked = false;

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/*
	 * Object Key functions are used to associate objects with one another
	 * under the Touchable class. It will be the responsibility of the
	 * devs to ensure this value is unique from one another of the same object type
	 */
	public int GetObjKey() {
		return m_objKey;
	}

	public void SetObjKey(int aKey) {
		m_objKey = aKey;
	}

	/*
	 * Group functions allows a class of object to constrain a group of 
	 * other class of object to a range i.e: Touchables may want to
	 * constraint ButtonsGroup
	 */
	public void SetGroupKey(int aGroupKey) {
		m_groupKey = aGroupKey;
	}

	public int GetGroupKey() {
		return m_groupKey;
	}

	/*
	 * Default behaviour for shutting off touchables
	 */
	public bool IsActive() {
		return m_IsActive;
	}

	/*
	 * Sets the Touchables Active state if StateOverride is FALSE
	 * Else it does nothing.
	 */
	public void SetActive(bool aIsActive) {
		if(m_activeStateOverride == false) {
			m_IsActive = aIsActive;
		}
	}

	/* IsActiveStateOverride returns the current state of
	 * the active flag
	 */
	public bool IsActiveStateOverride() {
		return m_activeStateOverride;
	}

	/*
	 * SetActiveStateOverride overrides the state of the m_IsActive
	 * flag. Effectively Locking if the touchable is active 
	 */
	public void SetActiveStateOverride(bool aIsOverriden) {
		m_activeStateOverride = aIsOverriden;
	}

	public bool IsTouchLocked
	{
		get
		{
			return isTouchLocked;
		}

		set
		{
			isTouchLocked = value;
		}
	}
}
