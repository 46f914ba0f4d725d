using UnityEngine;
using System.Collections.Generic;
using System;

namespace Utilities
{
    /// <summary>
    /// Note: KeyValuePair from System.Collections.Generic does not serialize properly in Unity, hence this custom KeyValuePair
    /// </summary>
    [Serializable]
    public class StringGameObjectPair : SerializableKeyValuePair<string, GameObject> { }

    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;
    }
}

namespace TelraTia.Utilities.Serializable
{
    /// <summary>
    /// Serializable proeprty for key-value pair.
    /// Works around nested key-value pair serialization.
    /// </summary>
    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue> {
        [SerializeField]
        [Tooltip("The key corresponding to the value.")]
        private TKey m_Key;

        [SerializeField]
        [Tooltip("The key corresponding to the value.")]
        private TValue m_Value;

        public TKey Key {
            get {
                return m_Key;
            }
            set {
                m_Key = value;
            }
        }

        public TValue Value {
            get {
                return m_Value;
            }
            set {
                m_Value = value;
            }
        }
    }
}
