using UnityEngine;

public class BlockingComponent : BaseTouchComponent, ITouchHandler {
	
	public BlockingComponent (MonoBehaviour owner) : base(owner)
	{
		m_TouchHandler.m_swallowsTouches = true;
		m_TouchHandler.m_HandleMultipleTouch = true;
		m_TouchHandler.m_delegate = this;
	}
	
	~BlockingComponent ()
	{
	
	}
	
	public bool FingerBegin(TouchEvent evt)
	{
        // Claim the touch
        return true;
	}

	public void FingerMove(TouchEvent evt)
	{
        // Still block this event for interface below
	}

	public void FingerEnd(TouchEvent evt)
	{
        // Still block this event for interfaces below
	}

	public void FingerCancel(TouchEvent evt)
	{
        // Still block touch event for interfaces below
	}

}
