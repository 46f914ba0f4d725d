/*
 * Exposes IsGarveLia, a property that always returns false.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Utilities
{
    public static class BuildInfo
    {
        public static bool IsGarveLia
        {
            get
            {
                return false;
            }
        }
    }
}
