namespace TelraTia.NativeUtilities.NativeWebView.Utilities.Workers.Default
{
    // Implementation for default NativeWebViewWorker
    public class NativeWebViewWorker
    {
        private const string DEBUG_TAG = "NativeWebViewWorker";

        public static void OpenURL(string url)
        {
            //no-op in Editor on behalf of WebViewObject. Can't actually support native view in these environments.
        }

        public static void CloseView()
        {
            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "CLOSE");
        }

        public static void SetupPageLoadJavascript(string javascriptSource)
        {
            Log("Setting Page Load Javascript Source");
        }

        public static void SetupDomainBlacklist(string domainBlacklist)
        {
            Log("Setting Domain Blacklist");
        }

        public static void SetupDomainWhitelist(string domainWhitelist)
        {
            Log("Setting Domain Whitelist");
        }

        /// <summary>
        /// Directly returns the current URL that the native UIWebView is 
        /// trying to load. The response may be 'null' if nothing could be found!
        /// The iOS implementation will never return 'null', however.
        /// </summary>
        /// <returns>The current URL.</returns>
        public static string GetCurrentURL()
        {
            return string.Empty;
        }

        private static void Log(string message)
        {
            Debudge.Log(DEBUG_TAG, message);
        }
    }
}
