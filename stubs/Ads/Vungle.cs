// Stand-in for the Vungle plugin's Vungle class (outside SDK, not available here). init reports onInitializeEvent a
// frame later. Unless NAILSALON_ADS_FILL names Vungle (see AdNetworkDispatcher) no ad is ever available: loadAd answers
// a frame later with adPlayableEvent(placement, false), and playAd with OnAdFailedEvent, so the game's own fallback
// runs. When it fills, loadAd loads a blank ad for the placement (adPlayableEvent(placement, true), then
// isAdvertAvailable is true), playAd plays the loaded one (OnPlayAdEvent, onAdStartedEvent) and the viewer closes it
// AD_SECONDS later, watched to the end (onAdFinishedEvent).
using System;
using System.Collections.Generic;

public static class Vungle
{
    private const string NETWORK = "Vungle";

    private static readonly HashSet<string> s_Loaded = new HashSet<string>();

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
        return s_Loaded.Contains(placementID);
    }

    public static void loadAd(string placementID)
    {
        bool playable = AdNetworkDispatcher.Fills(NETWORK);
        AdNetworkDispatcher.Later(() =>
        {
            if (playable)
            {
                s_Loaded.Add(placementID);
            }
            if (adPlayableEvent != null)
            {
                adPlayableEvent(placementID, playable);
            }
        });
    }

    public static void playAd(string placementID)
    {
        AdNetworkDispatcher.Later(() =>
        {
            if (!s_Loaded.Remove(placementID))
            {
                if (OnAdFailedEvent != null)
                {
                    OnAdFailedEvent(placementID, "No ad available");
                }
                return;
            }
            if (OnPlayAdEvent != null)
            {
                OnPlayAdEvent(placementID);
            }
            if (onAdStartedEvent != null)
            {
                onAdStartedEvent(placementID);
            }
            AdNetworkDispatcher.Later(() =>
            {
                if (onAdFinishedEvent != null)
                {
                    onAdFinishedEvent(placementID, new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = AdNetworkDispatcher.AD_SECONDS });
                }
            }, AdNetworkDispatcher.AD_SECONDS);
        });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
