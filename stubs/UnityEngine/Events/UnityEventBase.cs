// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine, not available here): runtime listeners only, no persistent calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                m_Listeners.Add(listener);
            }
        }

        protected void RemoveDelegate(Delegate listener)
        {
            // Drops only the first match; Unity drops every matching runtime listener.
            int index = m_Listeners.IndexOf(listener);
            if (index >= 0)
            {
                m_Listeners.RemoveAt(index);
            }
        }

        protected Delegate[] GetDelegates()
        {
            return m_Listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public int GetPersistentEventCount()
        {
            return 0;
        }
    }
}
