using UnityEngine;
using System.Collections.Generic;

public class ButtonComponent : BaseTouchComponent, ITouchHandler {

	public enum ButtonState {
		ButtonIdle = 0,
		ButtonDown,
		ButtonUp,
		ButtonCancel,
		ButtonFire
	}
	
	protected IButton m_ButtonObj;
	protected Vector2 m_FingerBeginPosition = Vector2.zero;
	
	public ButtonState m_ButtonState;
	public float m_CancelThreshold;
	
	public ButtonComponent (IButton owner) : base(owner)
	{
		m_ButtonObj = owner as IButton;
		m_TouchHandler.m_swallowsTouches = true;
		m_TouchHandler.m_delegate = this;
	}
	
	~ButtonComponent ()
	{
		m_ButtonObj = null;
	}
	
	public bool FingerBegin(TouchEvent evt)
	{
		m_FingerBeginPosition = evt.position;
		
		return m_ButtonObj.OnButtonDown();
	}
	
	public void FingerMove(TouchEvent evt)
	{
		// Check for threshold
		if(m_CancelThreshold > 0) {

			if(Vector2.Distance(m_FingerBeginPosition, evt.position) >= m_CancelThreshold) {
				m_TouchHandler.CancelAllTouches();
			}
		}

		// Loop on All claimed touches. Check if any of the remaining touches are on your button.
		foreach(KeyValuePair<int, TouchEvent> key_value in m_TouchHandler.m_claimedTouches) {

			TouchEvent currentTouch = key_value.Value;
			
			// Perform Raycast
			List<sTouchHit> touchHitList = SingletonComponent<TouchManager>.Instance.GetRaycastHitsList(currentTouch.fingerId);

			foreach(sTouchHit touchHit in touchHitList) {
				if(touchHit.ColliderTransform != null && touchHit.ColliderTransform.gameObject == m_Owner) {
					m_ButtonObj.OnButtonDown();

					return;
				}
			}
		}

		// If all other touches are off the button that means that the button is no longer pressed by any finger..
		m_ButtonObj.OnButtonUp();
	}
	
	public void FingerEnd(TouchEvent evt)
	{
		bool isOnButtonRelease = false;
		foreach(KeyValuePair<int, TouchEvent> key_value in m_TouchHandler.m_claimedTouches) {
			TouchEvent currentTouch = key_value.Value;
			
			// Perform Raycast
			List<sTouchHit> touchHitList = SingletonComponent<TouchManager>.Instance.GetRaycastHitsList(currentTouch.fingerId);
			
			if(touchHitList != null) {
				foreach(sTouchHit touchHit in touchHitList) {
					
					if(touchHit.ColliderTransform != null && touchHit.ColliderTransform.gameObject == m_Owner) {
						
						// Check if the Event is still Part of the claimed Touches
						// This can happen if a new finger was given before the old finger was complete lifted from the screen.
						if(evt.fingerId != currentTouch.fingerId) {
							return;
						}

						isOnButtonRelease = true;
					}
				}
			}
		}

		if(isOnButtonRelease) {
			m_ButtonObj.OnButtonFire();
		}
		else {
			m_ButtonObj.OnButtonCancel();
		}
	}
	
	public void FingerCancel(TouchEvent evt)
	{
		m_ButtonObj.OnButtonCancel();
	}

}
