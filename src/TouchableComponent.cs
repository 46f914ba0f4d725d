/*
 * Forwards touch phases to an ITouchable owner and records the latest phase, so that end and
 * cancel reach the owner at most once per touch, both as OnTouchEnded. Whether touches are
 * swallowed is chosen by the caller and defaults to true.
 */
using UnityEngine;

public class TouchableComponent : BaseTouchComponent, ITouchHandler { 
	public enum TouchableComponentState {
		TouchBegan = 0,
		TouchMoved,
		TouchEnded,
		TouchCancel
	}
	
	/// <summary>
	/// Starting at TouchCancel means an end with no begin before it is ignored.
	/// </summary>
	public TouchableComponentState m_TouchComponentState = TouchableComponentState.TouchCancel;
	protected ITouchable m_DraggableObj;
	
	public TouchableComponent (System.Object owner, bool swallowsTouches = true) : base (owner)
	{
		m_DraggableObj = owner as ITouchable;
		
		if(m_DraggableObj == null) {
			throw new UnityException("GameObject must implement a DraggableInterface to use a TouchableComponent. For: " + owner);
		} 
		
		m_TouchHandler.m_swallowsTouches = swallowsTouches;
		m_TouchHandler.m_delegate = this;
	}
	
	~TouchableComponent ()
	{
		m_DraggableObj = null;
	}
	
	public bool FingerBegin(TouchEvent evt)
	{
		m_TouchComponentState = TouchableComponentState.TouchBegan;
		
		return m_DraggableObj.OnTouchBegan(evt);
	}
	
	public void FingerMove(TouchEvent evt)
	{
		m_TouchComponentState = TouchableComponentState.TouchMoved;
		
		m_DraggableObj.OnTouchMoved(evt);
	}
	
	public void FingerEnd(TouchEvent evt)
	{
		// Example: begin, move, then cancel sets TouchCancel and reports once, and a following end
		// is dropped. An end followed by a cancel likewise reports only once.
		if(m_TouchComponentState != TouchableComponentState.TouchCancel) {
			m_TouchComponentState = TouchableComponentState.TouchEnded;
			m_DraggableObj.OnTouchEnded(evt);
		}
	}
	
	public void FingerCancel(TouchEvent evt)
	{
		if(m_TouchComponentState != TouchableComponentState.TouchEnded) {
			m_TouchComponentState = TouchableComponentState.TouchCancel;
			m_DraggableObj.OnTouchEnded(evt);
		}
	}
}
