/*
 * Wraps one TouchHandler for a MonoBehaviour owner so subclasses can set its delegate and flags
 * before registering it with the TouchManager singleton at a chosen priority. Unregistering and
 * the finalizer remove the handler only while a manager instance still exists.
 */
using UnityEngine;

public class BaseTouchComponent
{
	protected GameObject m_Owner;
	protected TouchHandler m_TouchHandler;
	
	public BaseTouchComponent (System.Object owner)
	{
		// The owner must be a MonoBehaviour, since the cast result is used directly for its
		// gameObject.
		m_Owner = (owner as MonoBehaviour).gameObject;

		m_TouchHandler = new TouchHandler(); 
		
		m_TouchHandler.m_swallowsTouches = false;
	}
	
	public GameObject Owner
	{
		get { return m_Owner; }
	}
	
	~BaseTouchComponent()
	{
		if(m_TouchHandler != null && !SingletonComponent<TouchManager>.IsInstanceNull) {
			SingletonComponent<TouchManager>.Instance.RemoveTouchHandler(m_TouchHandler);
		}
		
		m_Owner = null;
	}
	
	public TouchHandler getTouchHandler()
	{
		return m_TouchHandler;
	}
	
	public void RegisterTouchComponent()
	{
		RegisterTouchComponent(TouchHandler.Priority.Lowest);
	}
	
	public void RegisterTouchComponent(TouchHandler.Priority aHandlerPriority)
	{
		if(m_TouchHandler != null) {
			m_TouchHandler.priority = aHandlerPriority;
			SingletonComponent<TouchManager>.Instance.AddTouchHandler(m_TouchHandler);
		}
	}
	
	public void UnregisterTouchComponent()
	{
		if(m_TouchHandler != null && !SingletonComponent<TouchManager>.IsInstanceNull) {
            SingletonComponent<TouchManager>.Instance.RemoveTouchHandler(m_TouchHandler);
		}

	}

}
