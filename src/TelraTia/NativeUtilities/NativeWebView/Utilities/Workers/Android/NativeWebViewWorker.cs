/*
 * Android side of the native web view. OpenURL asks a Java controller to show the page and turns
 * off multi-touch, saving the previous setting. CloseView restores that setting and sends "CLOSE"
 * to the manager's HandleWebViewCallback, which runs the registered close handlers. The page
 * script, domain list and current URL methods only log a warning.
 */
using System.Reflection;
using UnityEngine;

namespace TelraTia.NativeUtilities.NativeWebView.Utilities.Workers.Android
{
    // Implementation for Android NativeWebViewWorker
    public class NativeWebViewWorker
    {
        private const string DEBUG_KEY                      = "NativeWebViewWorker(Android)";
        private const string NOT_IMPLEMENTED_MESSAGE_TEMPLATE = "Method {0} is not implemented on this platform";
        private const bool DEFAULT_MULTITOUCH_WEB_VIEW_VALUE = false;
        /// <summary>
        /// Holds the multi-touch setting saved by OpenURL until CloseView restores it.
        /// </summary>
        private static bool m_InputMultitouchEnabledValue = DEFAULT_MULTITOUCH_WEB_VIEW_VALUE;

        public static void OpenURL(string url)
        {
            AndroidWebViewManagerShowView(url);
            // The setting is saved before it is turned off; in the reverse order false would be
            // saved. Two OpenURL calls without a CloseView between them overwrite the saved value
            // with false, so multi-touch stays off after close.
            m_InputMultitouchEnabledValue = Input.multiTouchEnabled;
            Input.multiTouchEnabled = false;
        }

        public static void CloseView()
        {
            Input.multiTouchEnabled = m_InputMultitouchEnabledValue;
            // SendMessage finds the method by name, so renaming HandleWebViewCallback or changing
            // the "CLOSE" string breaks the close path.
            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "CLOSE");
        }

        public static void SetupPageLoadJavascript(string javascriptSource)
        {
            // GetCurrentMethod yields this method, so the warning reads "Method
            // SetupPageLoadJavascript is not implemented on this platform".
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        public static void SetupDomainBlacklist(string domainBlacklist)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        public static void SetupDomainWhitelist(string domainWhitelist)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        public static string GetCurrentURL()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        private static void AndroidWebViewManagerShowView(string url)
        {
            // A new Java class handle is created on every call and disposed as soon as the call
            // returns.
            AndroidJavaClass androidWebViewManager = new AndroidJavaClass("com.NativeUtilities.NativeWebView.NativeWebViewController");
            androidWebViewManager.CallStatic("ShowWebView", url);
            androidWebViewManager.Dispose();
        }

        private static void LogNotImplemented(MethodBase methodBase)
        {
            if (methodBase != null)
            {
                LogWarningFormat(NOT_IMPLEMENTED_MESSAGE_TEMPLATE, methodBase.Name);
            }
        }

        private static void LogWarningFormat(string format, params object[] message)
        {
            Debudge.LogWarningFormat(DEBUG_KEY, format, message);
        }
    }
}
