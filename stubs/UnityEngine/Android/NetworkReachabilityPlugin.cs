// Stand-in for the native reachability plugin (com.NativeUtilities.NetworkReachability.NetworkReachability, not
// available here): tells the object it was given whether the internet is reachable, at once and again at each change
// of Application.internetReachability (which the host or a test sets through StandInEngine.SetInternetReachability).
namespace UnityEngine
{
    internal class NetworkReachabilityPlugin : AndroidPlugin
    {
        private string m_ObjectName;

        internal override object Call(string method, object[] args)
        {
            if (method == "InitializeReachabilityWrapper")
            {
                m_ObjectName = (string)args[0];
                ReachabilityChanged();
            }
            return null;
        }

        internal void ReachabilityChanged()
        {
            if (m_ObjectName != null)
            {
                bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
                UnitySendMessage(m_ObjectName, "InternetIsReachableCallback", reachable ? "true" : "false");
            }
        }
    }
}
