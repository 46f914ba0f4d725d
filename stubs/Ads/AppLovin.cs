// Stand-in for the AppLovin plugin's AppLovin class (outside SDK, not available here). It initialises and answers by
// SendMessage("onAppLovinEventReceived", event) to the listener object named by SetUnityAdListener, as the plugin
// does. Unless NAILSALON_ADS_FILL names AppLovin (see AdNetworkDispatcher) it never has an ad: a show or load request
// is answered a frame later with "LOADFAILED" / "LOADREWARDEDFAILED". When it fills, ShowInterstitial displays a blank
// interstitial ("DISPLAYEDINTER" a frame later) and the viewer closes it AD_SECONDS later ("HIDDENINTER").
// Rewarded interstitials never load.
using UnityEngine;

public static class AppLovin
{
    private const string LISTENER_METHOD = "onAppLovinEventReceived";
    private const string NETWORK = "AppLovin";

    private static string s_ListenerName;

    public static void SetSdkKey(string sdkKey)
    {
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        s_ListenerName = gameObjectName;
    }

    public static bool IsIncentInterstitialReady(string placement)
    {
        return false;
    }

    public static void ShowInterstitial(string placement)
    {
        if (!AdNetworkDispatcher.Fills(NETWORK))
        {
            Answer("LOADFAILED");
            return;
        }
        Answer("DISPLAYEDINTER");
        Answer("HIDDENINTER", AdNetworkDispatcher.AD_SECONDS);
    }

    public static void ShowRewardedInterstitial(string placement)
    {
        Answer("LOADREWARDEDFAILED");
    }

    public static void LoadRewardedInterstitial(string placement)
    {
        Answer("LOADREWARDEDFAILED");
    }

    private static void Answer(string appLovinEvent, float seconds = 0f)
    {
        string listenerName = s_ListenerName;
        AdNetworkDispatcher.Later(() =>
        {
            GameObject listener = string.IsNullOrEmpty(listenerName) ? null : GameObject.Find(listenerName);
            if (listener != null)
            {
                listener.SendMessage(LISTENER_METHOD, appLovinEvent, SendMessageOptions.DontRequireReceiver);
            }
        }, seconds);
    }
}
