/*
 * Serializable holder for one store's test-mode flag, app ID and app key, all off or empty by
 * default.
 */
using UnityEngine;

namespace AppStoresSupport
{
    [System.Serializable]
    public class AppStoreSetting
    {
        public bool IsTestMode = false;
        public string AppID = string.Empty;
        public string AppKey = string.Empty;
    }
}
