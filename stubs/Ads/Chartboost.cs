// Stand-in for the Chartboost SDK's Chartboost component (outside SDK, not available here). It initialises once
// CBExternal.init has been called (didInitialize, a frame later). Unless NAILSALON_ADS_FILL names Chartboost (see
// AdNetworkDispatcher) it never has an ad: a show or cache request is answered a frame later with a failure to load
// (NoAdFound), so the game's own fallback runs. When it fills, it has a blank interstitial: cacheInterstitial caches it
// (didCacheInterstitial, then hasInterstitial is true), showInterstitial displays it (shouldDisplayInterstitial, then
// didDisplayInterstitial) and the viewer closes it AD_SECONDS later (didDismissInterstitial, didCloseInterstitial).
// Rewarded videos never load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        private const string NETWORK = "Chartboost";

        private static readonly HashSet<CBLocation> s_Cached = new HashSet<CBLocation>();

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

        /// <summary>
        /// The setting is ignored in this stub, whereas the Chartboost SDK passes it on to the
        /// native SDK to turn automatic caching on or off.
        /// </summary>
        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        /// <summary>
        /// Ignored in this stub; the Chartboost SDK forwards the answer to the native SDK.
        /// </summary>
        public static void didPassAgeGate(bool pass)
        {
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return s_Cached.Contains(location);
        }

        /// <summary>
        /// Always false in this stub, whereas the Chartboost SDK asks the native SDK whether a
        /// rewarded video is cached.
        /// </summary>
        public static bool hasRewardedVideo(CBLocation location)
        {
            return false;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (!AdNetworkDispatcher.Fills(NETWORK))
            {
                AdNetworkDispatcher.Later(() => FailInterstitial(location));
                return;
            }
            AdNetworkDispatcher.Later(() =>
            {
                s_Cached.Add(location);
                if (didCacheInterstitial != null)
                {
                    didCacheInterstitial(location);
                }
            });
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!AdNetworkDispatcher.Fills(NETWORK))
            {
                AdNetworkDispatcher.Later(() => FailInterstitial(location));
                return;
            }
            AdNetworkDispatcher.Later(() => DisplayInterstitial(location));
        }

        /// <summary>
        /// In this stub both rewarded video calls report NoAdFound a frame later, whatever the fill
        /// setting, where the Chartboost SDK would fetch or play a real video.
        /// </summary>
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

        private static void DisplayInterstitial(CBLocation location)
        {
            s_Cached.Remove(location);
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location))
            {
                return;
            }
            if (didDisplayInterstitial != null)
            {
                didDisplayInterstitial(location);
            }
            AdNetworkDispatcher.Later(() =>
            {
                if (didDismissInterstitial != null)
                {
                    didDismissInterstitial(location);
                }
                if (didCloseInterstitial != null)
                {
                    didCloseInterstitial(location);
                }
            }, AdNetworkDispatcher.AD_SECONDS);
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
