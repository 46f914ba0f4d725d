/*
 * Maps each key to one Action. Register, Unregister, Invoke and Clear act on the same dictionary.
 */
using System;
using System.Collections.Generic;

namespace TelraTia.NativeUtilities.NativeWebView.Utilities
{
    public class CallbackHandler<T>
    {
        private Dictionary<T, Action> m_NativeCallbacks = new Dictionary<T, Action>();

        public void Register(T key, Action callback)
        {
            // Dictionary.Add throws ArgumentException for a duplicate key. A second Register for
            // the same key therefore fails unless Unregister or Clear runs first, for example when
            // a view is opened twice with OnClose before any close.
            m_NativeCallbacks.Add(key, callback);
        }

        public void Unregister(T key)
        {
            if (m_NativeCallbacks.ContainsKey(key))
            {
                m_NativeCallbacks.Remove(key);
            }
        }

        public void Invoke(T key)
        {
            // A missing key or a null callback is skipped without any error.
            if (m_NativeCallbacks.ContainsKey(key))
            {
                Action callback = m_NativeCallbacks[key];

                if (callback != null)
                {
                    callback();
                }
            }
        }

        public void Clear()
        {
            m_NativeCallbacks.Clear();
        }
    }
}
