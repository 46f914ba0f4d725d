using UnityEngine;

namespace TelraTia.Utilities
{
    /// <summary>
    /// Class NativeApp.
    /// Bridge to the native application: the native side sends the URLs that open the app
    /// (deep links, notifications) to the listener object, by message "OnOpenUrl" with the URL.
    /// </summary>
    public static class NativeApp
    {
        const string DEBUG_TAG = "NativeApp";
        const string JAVA_CLASS = "com.NativeUtilities.NativeApp.NativeAppController";
        const string SET_LISTENER_METHOD = "SetListener";

        /// <summary>
        /// Names the object that receives the native application events. The native side keeps
        /// the URL the app was opened with until a listener is set, then sends it.
        /// </summary>
        public static void SetListener(MonoBehaviour listener)
        {
            string objectName = (listener != null) ? listener.gameObject.name : string.Empty;

            Debudge.LogFormat(DEBUG_TAG, "Listener: \"{0}\"", objectName);
#if UNITY_ANDROID
            using (AndroidJavaClass nativeApp = new AndroidJavaClass(JAVA_CLASS))
            {
                nativeApp.CallStatic(SET_LISTENER_METHOD, objectName);
            }
#endif
        }
    }
}
