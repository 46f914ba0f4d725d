// Stand-in for the AppLovin plugin's AppLovin class (outside SDK, not available here). It initialises, never has an
// ad: a show or load request is answered a frame later with "LOADFAILED" / "LOADREWARDEDFAILED", sent as the plugin
// does, by SendMessage("onAppLovinEventReceived", event) to the listener object named by SetUnityAdListener.
using UnityEngine;

public static class AppLovin
{
    private const string LISTENER_METHOD = "onAppLovinEventReceived";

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
        Answer("LOADFAILED");
    }

    public static void ShowRewardedInterstitial(string placement)
    {
        Answer("LOADREWARDEDFAILED");
    }

    public static void LoadRewardedInterstitial(string placement)
    {
        Answer("LOADREWARDEDFAILED");
    }

    private static void Answer(string appLovinEvent)
    {
        string listenerName = s_ListenerName;
        AdNetworkDispatcher.Later(() =>
        {
            GameObject listener = string.IsNullOrEmpty(listenerName) ? null : GameObject.Find(listenerName);
            if (listener != null)
            {
                listener.SendMessage(LISTENER_METHOD, appLovinEvent, SendMessageOptions.DontRequireReceiver);
            }
        });
    }
}
