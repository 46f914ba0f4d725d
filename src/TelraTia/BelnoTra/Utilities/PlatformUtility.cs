/*
 * Reports the running platform, treating the macOS editor as Android; other platforms, including
 * other editors, pass through unchanged.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Utilities
{
    public static class PlatformUtility
    {
        public static RuntimePlatform GetTargetPlatform()
        {
            var platform = Application.platform;
            if (platform == RuntimePlatform.OSXEditor)
            {
                platform = RuntimePlatform.Android;
            }

            return platform;
        }
    }
}
