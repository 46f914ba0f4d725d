/*
 * Claims a touch only when the ITappable owner's OnTapped accepts it at touch begin; later move,
 * end and cancel events are ignored.
 */
using UnityEngine;

public class TappableComponent : BaseTouchComponent, ITouchHandler  {
	
	protected ITappable m_TappableObj;
	
	public TappableComponent (System.Object owner) : base(owner)
	{
		if(!(owner is ITappable)) {
			throw new UnityException("GameObject must implement a TappableInterface to use a TappableComponent.");
		}

		m_TappableObj = owner as ITappable;

		m_TouchHandler.m_swallowsTouches = true;
		m_TouchHandler.m_delegate = this;
	}

	~TappableComponent ()
	{
		m_TappableObj = null;
	}

	public bool FingerBegin(TouchEvent evt)
	{
		// This flag becomes TouchHandler.TouchBegan's result.
		return m_TappableObj.OnTapped(evt);
	}

	public void FingerMove(TouchEvent evt)
	{

	}

	public void FingerEnd(TouchEvent evt)
	{

	}

	public void FingerCancel(TouchEvent evt)
	{

	}


}
