using UnityEngine;
using System;

namespace Utilities
{
    [Serializable]
    public class StringGameObjectDictionary : EditableSerializableDictionary<string, GameObject, StringGameObjectPair> 
    {
        /// <summary>
        /// This is overridden due to a bug in unity's serialization of classes.
        /// When created the same class in another source file, all is good.
        /// </summary>
        public override void OnAfterDeserialize()
        {
            Clear();

            for (int i = 0; i < m_KeyValuePairList.Count; i++)
            {
                if (!ContainsKey(m_KeyValuePairList[i].Key) && !string.IsNullOrEmpty(m_KeyValuePairList[i].Key))
                {
                    Add(m_KeyValuePairList[i].Key, m_KeyValuePairList[i].Value); 
                    continue;
                }

                string backupKey = m_KeyValuePairList[i].Key + i;
                while (ContainsKey(backupKey))
                {
                    backupKey += i;
                }
                Add(backupKey, m_KeyValuePairList[i].Value);
            }
        }
    }
}
