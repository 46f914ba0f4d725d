/*
 * Holds one registrant's touch settings (priority, enabled, swallow and multi-touch flags) and the
 * touches it has claimed, keyed by finger id. It relays each touch phase to an ITouchHandler
 * delegate, which must be set before any event arrives. TouchBegan decides whether the delegate
 * sees a new finger at all. The cancel helpers report claimed touches as Canceled and then empty
 * the claim table.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchHandler
{
	/// <summary>
	/// Lower values rank higher: Critical is 0 and Lowest comes last, which is the order
	/// sTouchHit.CompareTo sorts by.
	/// </summary>
	public enum Priority {
		Critical = 0,
		Interface1,
		Interface2,
		Interface3,
		Interface4,
		Interface5,
		Interface6, 
		High,
		High2,
		Medium,
		Low,
		Low2,
		Lowest
	}
	
	public const Priority DEFAULT_PRIORITY = Priority.Lowest;
	public const Priority HIGHEST_PRIORITY = Priority.Critical;
	
	public bool m_IsEnabled = true;
	public bool m_swallowsTouches;
	public bool m_HandleMultipleTouch = true;
	
	[Tooltip("Functionality only available when HandleMultipleTouch is TRUE.")]
	public bool m_CancelPreviousTouches = true;
	
	public ITouchHandler m_delegate;
	
	private Priority m_Priority;
	private Dictionary<int, TouchEvent> m_ClaimedTouches;

    /// <summary>
    /// The constructor overrides the field initializers, so a new handler starts as single-touch,
    /// non-swallowing and at Lowest until a component changes these.
    /// </summary>
    public TouchHandler()
	{
		m_HandleMultipleTouch = false;
		m_CancelPreviousTouches = false;
		m_swallowsTouches = false;
		m_ClaimedTouches = new Dictionary<int, TouchEvent>();
		m_Priority = Priority.Lowest;
	}
	
	public TouchHandler.Priority priority
	{
		get { return m_Priority; }
		set { m_Priority = value; }	
	}
	
	public Dictionary<int, TouchEvent> m_claimedTouches
	{
		get { return m_ClaimedTouches; }
	}
	
	~TouchHandler ()
	{
		m_ClaimedTouches.Clear();
        m_ClaimedTouches = null;
		m_delegate = null;
	}
	
	public void CancelAllTouches()
	{
		// Iterating a copy of the keys lets delegate code change the dictionary during the loop;
		// the ContainsKey check skips entries that have already been removed.
		List<int> keysCopy = new List<int>(m_ClaimedTouches.Keys);
		
		foreach(int key in keysCopy) {
			if(m_ClaimedTouches.ContainsKey(key)) {
				TouchEvent evt = m_ClaimedTouches[key];
                evt.phase = TouchPhase.Canceled;
				TouchCanceled(evt);
			}
		}
        m_ClaimedTouches.Clear();
	}
	
	public bool TouchBegan(TouchEvent evt)
	{
		// Example: with multi-touch off and one finger down, bIsSingleTouch is true. With two
		// fingers down, the begin passes only if one touch has Began while the other has Ended or
		// Canceled in the same frame.
		bool bIsSingleTouch = !m_HandleMultipleTouch && Input.touchCount <= 1;
		
		// The bTwoTouchOk is meant for the bug when the other finger is not properly handled that is still in screen
		// and doesnt trigger on the next touch event
		bool bTwoTouchesOk = false;
		if (m_HandleMultipleTouch == false && Input.touchCount == 2)
		{
			if (
				(Input.touches[0].phase == TouchPhase.Began && (Input.touches[1].phase == TouchPhase.Canceled || Input.touches[1].phase == TouchPhase.Ended ))
				||
				(Input.touches[1].phase == TouchPhase.Began && (Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Ended ))
			   )
			{
				bTwoTouchesOk = true;
			}
		}
		
		if(m_IsEnabled) {
			if(m_HandleMultipleTouch || bIsSingleTouch || bTwoTouchesOk) {
				
				// With both multi-touch and cancel-previous on, every other claimed finger is
				// cancelled and the table is cleared before the delegate sees the new finger.
				if(m_HandleMultipleTouch && m_CancelPreviousTouches) {
					CancelPreviousTouches (evt);
				}
				
				return m_delegate.FingerBegin(evt);
			}
		}

		return false;
	}

	public void TouchMoved(TouchEvent evt)
	{
		m_delegate.FingerMove(evt);
	}
	
	public void TouchEnded(TouchEvent evt)
	{
		m_delegate.FingerEnd(evt);
	}
	
	public void TouchCanceled(TouchEvent evt)
	{
		m_delegate.FingerCancel(evt);
	}
	    
    public void CancelPreviousTouches(TouchEvent currentTouch)
    {
        foreach (TouchEvent key_value in m_ClaimedTouches.Values) {

            if (key_value.fingerId != currentTouch.fingerId) {
                TouchEvent cachedEvt = key_value;
                cachedEvt.phase = TouchPhase.Canceled;
                TouchCanceled(cachedEvt);
            }
        }
        m_ClaimedTouches.Clear();
    }

	public override string ToString ()
	{
		string ownerName = "NULL";
		string depth = "NaN";

		// With no delegate or owner, the text shows NULL and NaN; otherwise the depth shown is the
		// owner's z position.
		if(m_delegate != null && m_delegate.Owner != null) {
			ownerName = m_delegate.Owner.name;
			
			Vector3 position = m_delegate.Owner.transform.position;
			depth = position.z.ToString();	
		}
		
		return string.Format ("[TouchHandler: priority={0}, owner={1}, depth={2}]", priority, ownerName, depth);
	}
	
}
