using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/**
 * This can be used to broadcast Game Events.
 * Use Register to register an object as a event listener.
 * Use Unregister to unregister an object from event listening.
 * Use Fire to call the OnEvent method of all registered objects.
 * 
 * */
public static class GameEvents
{
	// A delegate that receives the event
	public delegate void OnEvent(object sender, params object[] args);

	// A mapping between an actual game event and it's delegate
	static Dictionary<GameEvent, OnEvent> m_Delegates = new Dictionary<GameEvent, OnEvent>();

	/** This function will register the object as a event listenter.
	 * 
	 * Listeners must have a method that matches the GameEvent.key to listen to that event. */
	public static void Register(GameEvent gameEvent, object handler)
	{
		if (handler != null)
		{
			// Add the event if it does not exist in the dictionary.
			if (!m_Delegates.ContainsKey(gameEvent))
			{
				m_Delegates.Add(gameEvent, null);
			}

			OnEvent onEvent = GetOnEvent(gameEvent, handler);
			if (onEvent != null)
			{
				m_Delegates[gameEvent] = (OnEvent)Delegate.Combine(m_Delegates[gameEvent], onEvent);
			}

		}
	}

	/** Unregisters the given object from listening. */
	public static void Unregister(GameEvent gameEvent, object handler)
	{
		if (handler != null)
		{
			if (m_Delegates.ContainsKey(gameEvent))
			{
				OnEvent onEvent = GetOnEvent(gameEvent, handler);
				if (onEvent != null)
				{
					m_Delegates[gameEvent] = (OnEvent)Delegate.Remove(m_Delegates[gameEvent], onEvent);
				}
			}
		}
	}

	// Gets a delgate for the event and its handler.
	static OnEvent GetOnEvent(GameEvent gameEvent, object handler)
	{
		OnEvent onEvent = null;

		if (handler != null)
		{			
			Type type = handler.GetType();
			MethodInfo method = type.GetMethod(gameEvent.ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			if (method != null)
			{
				onEvent = (OnEvent)Delegate.CreateDelegate(typeof(OnEvent), handler, gameEvent.ToString());
			}
			else
			{				
				string str = "Object " + handler + " doesn't handle the game event " + gameEvent.ToString();
				Debug.LogWarning(str);
			}
		}

        return onEvent;
	}

	/** Sends out notification to FireGameEvent in the inspector */
	public static void Fire(GameEvent gameEvent, object sender, params object[] args)
	{
		// Make sure the event is there, we don't want to break everything.
		if (m_Delegates.ContainsKey(gameEvent) && m_Delegates[gameEvent] != null)
		{
			m_Delegates[gameEvent](sender, args);
		}
	}
}
