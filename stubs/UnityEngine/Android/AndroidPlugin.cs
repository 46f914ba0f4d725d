// Part of the AndroidJavaObject stand-in (Unity engine, not available here): the native Android plugins the game
// calls, each a plain stand-in found by its Java class name. A plugin answers the game's objects as UnitySendMessage
// does: by name, with one string, on the main thread at the start of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    internal abstract class AndroidPlugin
    {
        internal static readonly NetworkReachabilityPlugin Reachability = new NetworkReachabilityPlugin();
        internal static readonly MoreAppsWebViewPlugin MoreApps = new MoreAppsWebViewPlugin();

        private static readonly Dictionary<string, AndroidPlugin> s_Plugins = new Dictionary<string, AndroidPlugin>
        {
            { "com.NativeUtilities.NetworkReachability.NetworkReachability", Reachability },
            { "com.Permissions.Permissions", new PermissionsPlugin() },
            { "com.NativeUtilities.MoreApps.MoreAppsController", MoreApps },
            { "com.NativeImage.NativeImageManager", new PhotoLibraryPlugin("SaveResult") },
            { "com.Sharing.SharingManager", new PhotoLibraryPlugin(null) }
        };

        private static readonly Queue<string[]> s_Messages = new Queue<string[]>();

        internal static AndroidPlugin Find(string className)
        {
            AndroidPlugin plugin;
            s_Plugins.TryGetValue(className, out plugin);
            return plugin;
        }

        // The Java method named, with the arguments given; answers its return value (null for none).
        internal abstract object Call(string method, object[] args);

        protected static void UnitySendMessage(string objectName, string method, string argument)
        {
            s_Messages.Enqueue(new[] { objectName, method, argument });
        }

        // Each frame: the messages the plugins sent since the last one.
        internal static void DeliverMessages()
        {
            for (int count = s_Messages.Count; count > 0; count--)
            {
                string[] message = s_Messages.Dequeue();
                GameObject target = GameObject.Find(message[0]);
                if (target == null)
                {
                    Debug.LogWarning("UnitySendMessage: object " + message[0] + " not found (" + message[1] + ")");
                    continue;
                }
                target.SendMessage(message[1], message[2]);
            }
        }
    }
}
