// Stand-in for the Vungle plugin's Vungle class (outside SDK, not available here). init reports onInitializeEvent a
// frame later; no ad is ever available: loadAd answers a frame later with adPlayableEvent(placement, false), and playAd
// with OnAdFailedEvent, so the game's own fallback runs.
using System;

public static class Vungle
{
    public static event Action onInitializeEvent;
    public static event Action<string> OnPlayAdEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> onLogEvent;

    public static void init(string appId, string[] placements)
    {
        AdNetworkDispatcher.Later(() =>
        {
            if (onInitializeEvent != null)
            {
                onInitializeEvent();
            }
        });
    }

    public static bool isAdvertAvailable(string placementID)
    {
        return false;
    }

    public static void loadAd(string placementID)
    {
        AdNetworkDispatcher.Later(() =>
        {
            if (adPlayableEvent != null)
            {
                adPlayableEvent(placementID, false);
            }
        });
    }

    public static void playAd(string placementID)
    {
        AdNetworkDispatcher.Later(() =>
        {
            if (OnAdFailedEvent != null)
            {
                OnAdFailedEvent(placementID, "No ad available");
            }
        });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
