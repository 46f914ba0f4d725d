/*
 * Presents a Dictionary as an IDictionary whose contents Unity can serialize and edit.
 * m_KeyValuePairList is the serialized form and m_Dictionary is the live one. OnBeforeSerialize
 * rewrites the list from the dictionary, and OnAfterDeserialize rebuilds the dictionary from the
 * list. Every IDictionary member reads or writes only the dictionary. So interface edits reach the
 * list only at the next serialization, and list edits reach the dictionary only after
 * deserialization.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Utilities
{
    [Serializable]
    public class EditableSerializableDictionary<TKey, TValue, TKeyValuePair> : IDictionary<TKey, TValue>, ISerializationCallbackReceiver where TKeyValuePair : SerializableKeyValuePair<TKey, TValue>, new()
    {
        [SerializeField]
        protected List<TKeyValuePair> m_KeyValuePairList = new List<TKeyValuePair>();
        Dictionary<TKey, TValue> m_Dictionary = new Dictionary<TKey, TValue>();
        
        #region IDictionary<TKey, TValue> implementation
        public TValue this [TKey index] {
            get {
                return m_Dictionary[index];
            }
            set {
                // The setter adds a missing key or overwrites an existing one. Add, by contrast,
                // rejects a key that is already present.
                m_Dictionary[index] = value;
            }
        }

        /// <summary>
        /// Keys and Values are the dictionary's own live collections, not copies.
        /// </summary>
        public ICollection<TKey> Keys {
            get {
                return m_Dictionary.Keys;
            }
        }

        public ICollection<TValue> Values {
            get {
                return m_Dictionary.Values;
            }
        }
        #endregion

        #region ICollection<KeyValuePair<TKey, TValue>> implementation
        public int Count {
            get {
                return m_Dictionary.Count;
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }
        #endregion
        
        public void OnBeforeSerialize()
        {
            m_KeyValuePairList.Clear();

            foreach (KeyValuePair<TKey, TValue> kvp in this)            {                m_KeyValuePairList.Add(new TKeyValuePair { Key = kvp.Key, Value = kvp.Value });            }
        }

        /// <summary>
        /// This is virtual so subclasses can replace the rebuild rule.
        /// </summary>
        public virtual void OnAfterDeserialize()
        {
            m_Dictionary.Clear();

            for (int keyValuePairIndex = 0; keyValuePairIndex < m_KeyValuePairList.Count; keyValuePairIndex++)
            {
                // When the list holds a key twice, the first entry wins and later ones are
                // skipped. The next OnBeforeSerialize rewrites the list from the dictionary, so
                // the skipped entries then disappear from it.
                if (!m_Dictionary.ContainsKey(m_KeyValuePairList[keyValuePairIndex].Key))
                {
                    m_Dictionary.Add(m_KeyValuePairList[keyValuePairIndex].Key, m_KeyValuePairList[keyValuePairIndex].Value);
                }
            }
        }

        #region IDictionary<TKey, TValue> implementation
        public void Add(TKey key, TValue value) {
            m_Dictionary.Add (key, value);
        }

        public bool ContainsKey(TKey key) {
            return m_Dictionary.ContainsKey (key);
        }

        public bool Remove(TKey key) {
            return m_Dictionary.Remove (key);
        }

        public bool TryGetValue(TKey key, out TValue value) {
            return m_Dictionary.TryGetValue (key, out value);
        }
        #endregion 

        #region ICollection<KeyValuePair<TKey, TValue>> implementation
        public void Add(KeyValuePair<TKey, TValue> item) {
            m_Dictionary.Add (item.Key, item.Value);
        }

        public void Clear() {
            m_Dictionary.Clear ();
        }

        /// <summary>
        /// This matches key and value together, not the key alone.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item) {
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_Dictionary).Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            ((IDictionary)m_Dictionary).CopyTo (array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) {
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_Dictionary).Remove(item);
        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey, TValue>> implementation
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return m_Dictionary.GetEnumerator();
        }
        #endregion

        #region IEnumerable implementation
        IEnumerator IEnumerable.GetEnumerator() {
            return m_Dictionary.GetEnumerator();
        }
        #endregion
    }
}
