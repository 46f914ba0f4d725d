/*
 * Serializable pair type binding one RuntimePlatform key to a BUIStyleResource style mask value.
 */
using System;
using UnityEngine;
using Utilities;

namespace TelraTia.BelnoTra.Styles
{
    [Serializable]
    public class PlatformStyleMaskPair : SerializableKeyValuePair<RuntimePlatform, BUIStyleResource.eStyleMask>
    {
    }
}
