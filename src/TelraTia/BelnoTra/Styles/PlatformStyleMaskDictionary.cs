/*
 * Rebuilds a RuntimePlatform-to-style-mask dictionary from its serialized pair list after Unity
 * deserializes it, keeping every listed entry even when a key repeats.
 */
using System;
using UnityEngine;
using Utilities;

namespace TelraTia.BelnoTra.Styles
{
    [Serializable]
    public class PlatformStyleMaskDictionary : EditableSerializableDictionary<RuntimePlatform, BUIStyleResource.eStyleMask, PlatformStyleMaskPair>
    {
        public override void OnAfterDeserialize()
        {
            // Clearing first keeps a repeated deserialization from stacking entries onto the
            // previous contents.
            Clear();
            for (int i = 0; i < m_KeyValuePairList.Count; ++i)
            {
                if (!ContainsKey(m_KeyValuePairList[i].Key))
                {
                    Add(m_KeyValuePairList[i].Key, m_KeyValuePairList[i].Value);
                }
                else
                {
                    // Add backup key mechanism to prevent exceptions.
                    RuntimePlatform backupKey = (RuntimePlatform)(m_KeyValuePairList[i].Key + i);
                    while (ContainsKey(backupKey))
                    {
                        backupKey++;
                    }
                    Add(backupKey, m_KeyValuePairList[i].Value);
                }
            }
        }
    }
}
