/*
 * Forwards one finger's touch events to an ITouchable owner and moves nothing itself, leaving any
 * sliding to the owner's callbacks; cancels reach the owner as ends.
 */
using UnityEngine;

public class SliderComponent : BaseTouchComponent, ITouchHandler {
	protected ITouchable m_DraggableObj;
	
	private Vector3 offSet;
	private Vector3 screenPoint;
	
	public SliderComponent (System.Object owner) : base (owner)
	{
		m_DraggableObj = owner as ITouchable;

		// Fails at construction when the owner lacks ITouchable, since every finger callback calls
		// into it.
		if(m_DraggableObj == null) {
			throw new UnityException("GameObject must implement a DraggableInterface to use a DraggableComponent.");
		}
		
		m_TouchHandler.m_swallowsTouches = true;
		m_TouchHandler.m_delegate = this;
	}
	
	~SliderComponent ()
	{
		m_DraggableObj = null;
	}
	
	public bool FingerBegin(TouchEvent evt)
	{
		if(m_TouchHandler.m_claimedTouches.Count == 0 && m_DraggableObj.OnTouchBegan(evt)) {
			return true;
		}
		return false; 
	}
	
	public void FingerMove(TouchEvent evt)
	{
		m_DraggableObj.OnTouchMoved(evt);
	}
	
	public void FingerEnd(TouchEvent evt)
	{
		m_DraggableObj.OnTouchEnded(evt);	
	}
	
	public void FingerCancel(TouchEvent evt)
	{
		m_DraggableObj.OnTouchEnded(evt);
	}
}
