// Stand-in for the native more-apps web view (com.NativeUtilities.MoreApps.MoreAppsController, not available here): it
// loads the content page over HTTP and draws nothing. What the page's script would tell the game goes, as the plugin
// sends it, to the object named at opening ("HandleCommand"): "jcallback://command/moreAppsLoaded" once the page is
// in, "jcallback://command/moreAppsError" when it can't be had. The page's user taps one of its links through
// StandInEngine.TapMoreAppsLink; a link to a jcallback:// address is sent to the game while the page is shown.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal class MoreAppsWebViewPlugin : AndroidPlugin
    {
        private const string COMMAND_METHOD = "HandleCommand";

        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };

        private string m_ObjectName;
        private string m_Page;
        private bool m_IsShown;

        internal override object Call(string method, object[] args)
        {
            switch (method)
            {
                case "OpenMoreAppsWebView":
                    m_ObjectName = (string)args[0];
                    m_Page = Load((string)args[1]);
                    m_IsShown = true;
                    UnitySendMessage(m_ObjectName, COMMAND_METHOD, "jcallback://command/" + (m_Page != null ? "moreAppsLoaded" : "moreAppsError"));
                    break;
                case "ShowMoreAppsWebView":
                case "HideMoreAppsWebView":
                    m_IsShown = method == "ShowMoreAppsWebView";
                    break;
                case "CloseMoreAppsWebView":
                    m_Page = null;
                    m_IsShown = false;
                    break;
            }
            return null;
        }

        // The first jcallback:// link of the shown page whose address holds the text is tapped; false if there is none.
        internal bool TapLink(string text)
        {
            Match link = m_Page == null || !m_IsShown ? null : Regex.Matches(m_Page, "href=\"(jcallback://[^\"]*)\"")
                .FirstOrDefault(found => found.Groups[1].Value.Contains(text));
            if (link != null)
            {
                UnitySendMessage(m_ObjectName, COMMAND_METHOD, WebUtility.HtmlDecode(link.Groups[1].Value));
            }
            return link != null;
        }

        private static string Load(string url)
        {
            try
            {
                return s_Client.GetStringAsync(url).Result;
            }
            catch (System.AggregateException)
            {
                return null;
            }
        }
    }
}
