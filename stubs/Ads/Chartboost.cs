// Stand-in for the Chartboost SDK's Chartboost component (outside SDK, not available here). It initialises once
// CBExternal.init has been called (didInitialize, a frame later), never has an ad: a show or cache request is answered
// a frame later with a failure to load (NoAdFound), so the game's own fallback runs.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        public static event Action<bool> didInitialize;

        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;

        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;

        public static event Action<CBLocation> willDisplayVideo;
        public static event Action didPauseClickForConfirmation;

        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        public static void didPassAgeGate(bool pass)
        {
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return false;
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return false;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            AdNetworkDispatcher.Later(() => FailInterstitial(location));
        }

        public static void showInterstitial(CBLocation location)
        {
            AdNetworkDispatcher.Later(() => FailInterstitial(location));
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            AdNetworkDispatcher.Later(() => FailRewardedVideo(location));
        }

        public static void showRewardedVideo(CBLocation location)
        {
            AdNetworkDispatcher.Later(() => FailRewardedVideo(location));
        }

        internal static void RaiseInitialized()
        {
            if (didInitialize != null)
            {
                didInitialize(true);
            }
        }

        private static void FailInterstitial(CBLocation location)
        {
            if (didFailToLoadInterstitial != null)
            {
                didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
            }
        }

        private static void FailRewardedVideo(CBLocation location)
        {
            if (didFailToLoadRewardedVideo != null)
            {
                didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
            }
        }
    }
}
