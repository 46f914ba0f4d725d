/*
 * Connects the Chartboost SDK's interstitial and rewarded-video callbacks to the game's
 * advertisement flow. CallService shows an ad, or requests an interstitial cache that
 * OnDidCacheInterstitial then shows. PreLoadAdService prepares rewarded videos. The SDK events
 * subscribed in OnEnable pause the game through OnUnityPause when an ad displays, resume it
 * through OnUnityUnpause on click, dismiss or close, and report each step to
 * AdvertisementStatusHandler.CurrentAdvertisementService. Static flags shared by all instances
 * track whether an ad is showing, whether a video completed and whether a click or close happened,
 * so that dismissal and reward results are reported once per ad.
 */
namespace Landano.Chartboost
{
    using Landano.Advertisements;
    using Landano.Advertisements.Configurations;
    using Landano.Advertisements.Services;
    using TelraTia.Telemetry;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ChartboostAdHandler : AdHandler
    {
        /// <summary>
        /// Set when an interstitial or rewarded video starts displaying; once it is true, both
        /// cache callbacks return early, so a late cache neither shows nor reports another ad.
        /// </summary>
        private bool m_DidDisplayAd;
        /// <summary>
        /// Static and shared by every handler; set on click or close and consumed by OnAdDismissed,
        /// which reports AD_DISMISSED only while it is true and then clears it.
        /// </summary>
        private static bool m_DidClickCloseAd = false;
        /// <summary>
        /// Set by the completion callback and read on dismissal to choose between REWARD_SUCCESS
        /// and REWARD_FAILED.
        /// </summary>
        private static bool m_HasCompletedRewardVideo = false;
        /// <summary>
        /// Lets OnDidDismissInterstitial act only after a non-rewarded ad was recorded as
        /// displayed.
        /// </summary>
        private static bool m_HasDisplayedNonRewardedAd = false;
        /// <summary>
        /// Guards rewarded dismissal, so repeated dismiss callbacks report the result only once.
        /// </summary>
        private static bool m_HasDisplayedRewardVideo = false;

        /// <summary>
        /// Raised from OnUnityUnpause after PauseManager resumes and before the back button is
        /// re-enabled; skipped when there are no subscribers.
        /// </summary>
        public static event Action CustomUnPauseAction;

        public static bool HasDisplayedNonRewardedAd
        {
           get
            {
                return m_HasDisplayedNonRewardedAd;
            }
        }
        
        /// <summary>
        /// Blocks touch input, pauses the game and disables the Android back button while an ad
        /// covers the screen; OnUnityUnpause reverses these steps.
        /// </summary>
        public static void OnUnityPause()
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
            PauseManager.Instance.Pause();
            FlowManager.Instance.IsAndroidBackButtonEnabled = false;
        }

        private static void OnUnityUnpause()
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
            PauseManager.Instance.Resume();
            if (CustomUnPauseAction != null) { CustomUnPauseAction(); }
            FlowManager.Instance.IsAndroidBackButtonEnabled = true;
        }

        /// <summary>
        /// Resolves the SDK location from the ad id. A rewarded ad is shown directly. Any other
        /// type shows a cached interstitial if one exists; otherwise it requests caching, and
        /// OnDidCacheInterstitial shows the ad when it arrives.
        /// </summary>
        protected override void CallService()
        {
            base.CallService();
            var location = ChartboostSDK.CBLocation.locationFromName(m_AdBeingProcessed.Id);
            if (m_AdType == AdConfig.AdType.Reward)
            {
                ChartboostSDK.Chartboost.showRewardedVideo(location);
            }
            else
            {
                if (ChartboostSDK.Chartboost.hasInterstitial(location))
                {
                    ChartboostSDK.Chartboost.showInterstitial(location);
                }
                else
                {
                    ChartboostSDK.Chartboost.cacheInterstitial(location);
                }
            }
        }
   
        /// <summary>
        /// For rewarded ads, success is reported at once if a video is already cached. Otherwise
        /// caching is requested, and OnDidCacheRewardedVideo or OnDidFailToLoadRewardedVideo
        /// reports the outcome. Other types report success without caching, because CallService
        /// caches them when needed.
        /// </summary>
        protected override void PreLoadAdService(string id)
        {
            base.PreLoadAdService(id);
            var location = ChartboostSDK.CBLocation.locationFromName(id);
            if (m_AdType == AdConfig.AdType.Reward)
            {
                if (ChartboostSDK.Chartboost.hasRewardedVideo(location) == false)
                {
                    ChartboostSDK.Chartboost.cacheRewardedVideo(location);
                }
                else
                {
                    m_PreloadSuccess = true;
                    AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
                }
            }
            else
            {
                m_PreloadSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
            }
        }
        
        /// <summary>
        /// Subscribes the instance handlers to the SDK's static events; OnDisable removes the same
        /// set, so only enabled handlers react to SDK callbacks.
        /// </summary>
        private void OnEnable()
        {
            ChartboostSDK.Chartboost.didDismissInterstitial += OnDidDismissInterstitial;            
            ChartboostSDK.Chartboost.didClickInterstitial += OnDidClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial += OnDidCacheInterstitial;            
            ChartboostSDK.Chartboost.didFailToLoadInterstitial += OnDidFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didPauseClickForConfirmation += OnDidPauseClickForConfirmation;
            ChartboostSDK.Chartboost.didCloseInterstitial += OnDidCloseInterstitial;
            ChartboostSDK.Chartboost.shouldDisplayInterstitial += OnShouldDisplayInterstitial;

            ChartboostSDK.Chartboost.didDismissRewardedVideo += OnDidDismissRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo += OnDidClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += OnDidCacheRewardedVideo;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += OnDidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += OnDidCloseRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += OnDidCompleteRewardedVideo;            
            ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += OnShouldDisplayRewardedVideo;
           
            ChartboostSDK.Chartboost.willDisplayVideo += OnWillDisplayVideo;
        }

        private void OnDisable()
        {
            ChartboostSDK.Chartboost.didDismissInterstitial -= OnDidDismissInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial -= OnDidClickInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadInterstitial -= OnDidFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial -= OnDidCacheInterstitial;            
            ChartboostSDK.Chartboost.didPauseClickForConfirmation -= OnDidPauseClickForConfirmation;
            ChartboostSDK.Chartboost.didCloseInterstitial -= OnDidCloseInterstitial;
            ChartboostSDK.Chartboost.shouldDisplayInterstitial -= OnShouldDisplayInterstitial;

            ChartboostSDK.Chartboost.didDismissRewardedVideo -= OnDidDismissRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo -= OnDidClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo -= OnDidCacheRewardedVideo;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OnDidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= OnDidCloseRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= OnDidCompleteRewardedVideo;            
            ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= OnShouldDisplayRewardedVideo;
           
            ChartboostSDK.Chartboost.willDisplayVideo -= OnWillDisplayVideo;
        }

        //
        // EVENTS
        //
        private void OnDidCloseInterstitial(ChartboostSDK.CBLocation location)
        {
            OnAdClosed();
        }

        /// <summary>
        /// For non-rewarded types, it only records that an ad is showing, so a later interstitial
        /// dismissal will unpause and report.
        /// </summary>
        private void OnWillDisplayVideo(ChartboostSDK.CBLocation obj)
        {
            if (m_AdType == AdConfig.AdType.Reward)
            {
                OnDidDisplayRewardedVideo(obj);
            }
            else
            {
                m_HasDisplayedNonRewardedAd = true;
            }
        }

        /// <summary>
        /// Clears the displayed flag first; for the Interstitial type, OnDidDisplayInterstitial
        /// sets it back to true. Returning true lets the SDK go ahead with the display.
        /// </summary>
        private bool OnShouldDisplayInterstitial(ChartboostSDK.CBLocation location)
        {
            m_HasDisplayedNonRewardedAd = false;

            if (m_AdType == AdConfig.AdType.Interstitial)
            {
                OnDidDisplayInterstitial(location);
            }
            return true;
        }
        
        /// <summary>
        /// Resets the displayed flag, then marks the video displayed, which sets the flag again and
        /// clears any earlier completion; returning true lets the SDK show the video.
        /// </summary>
        private bool OnShouldDisplayRewardedVideo(ChartboostSDK.CBLocation location)
        {
            m_HasDisplayedRewardVideo = false;
            OnDidDisplayRewardedVideo(location);
            return true;
        }        
        
        /// <summary>
        /// Answers the cache request made by CallService. It unsubscribes itself before showing, so
        /// further interstitial caches do not trigger another show until OnEnable subscribes again.
        /// </summary>
        private void OnDidCacheInterstitial(ChartboostSDK.CBLocation location)
        {
            if (m_DidDisplayAd)
            {
                return;
            }
            ChartboostSDK.Chartboost.didCacheInterstitial -= OnDidCacheInterstitial;
            ChartboostSDK.Chartboost.showInterstitial(location);
        }

        /// <summary>
        /// Marks both the preload and the ad as failed, reports AD_CACHE_FAILED, then logs the
        /// location and error.
        /// </summary>
        private void OnDidFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
        {
            m_PreloadFailed = true;
            m_AdFailed = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);

            LogTelemetry("AnnouncementError", location, error);
        }
        
        /// <summary>
        /// Treats a click as a close: the flag lets a later dismissal report, and the game resumes.
        /// Without an age gate, success and AD_DISMISSED are reported right away.
        /// </summary>
        private void OnDidClickInterstitial(ChartboostSDK.CBLocation location)
        {
            LogTelemetry("AnnouncementTapped", location);

            m_DidClickCloseAd = true;
            OnUnityUnpause();

            if (!m_AdBeingProcessed.UseAgeGate)
            {
                m_AdSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
            }
        }
        /// <summary>
        /// Clears the flag before unpausing, so a repeated dismiss callback does not resume or
        /// report a second time.
        /// </summary>
        private void OnDidDismissInterstitial(ChartboostSDK.CBLocation location)
        {
            if (m_HasDisplayedNonRewardedAd)
            {
                m_HasDisplayedNonRewardedAd = false;
                OnUnityUnpause();

                // http://answers.unity3d.com/questions/49785/mobile-unpause-issue.html
                OnAdDismissed();
            }
        }
        /// <summary>
        /// Sets the display flags and pauses the game before logging telemetry and reporting
        /// AD_DISPLAYED.
        /// </summary>
        private void OnDidDisplayInterstitial(ChartboostSDK.CBLocation location)
        {
            m_DidDisplayAd = true;
            OnUnityPause();
            m_HasDisplayedNonRewardedAd = true;

            LogTelemetry("AnnouncementServed", location);
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
        }        
        /// <summary>
        /// Reports AD_PAUSED, then either shows the wrapper's age gate or tells the SDK straight
        /// away that the gate was passed, so the click can continue.
        /// </summary>
        private void OnDidPauseClickForConfirmation()
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_PAUSED);
            if (m_AdBeingProcessed.UseAgeGate)
            {
                CBWrapper.ShowAgeGate();
            }
            else
            {
                ChartboostSDK.Chartboost.didPassAgeGate(true);
            }
        }
        /// <summary>
        /// Clears completion here, so a reward can only come from this video's own completion
        /// callback.
        /// </summary>
        private void OnDidDisplayRewardedVideo(ChartboostSDK.CBLocation location)
        {
            m_DidDisplayAd = true;
            OnUnityPause();
            m_HasCompletedRewardVideo = false;
            m_HasDisplayedRewardVideo = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
        }
        private void OnDidDismissRewardedVideo(ChartboostSDK.CBLocation location)
        {
            // It's possible this could be called multiple times in specific circumstances so this if guards against this.
            if (m_HasDisplayedRewardVideo)
            {
                OnAdDismissed();
                OnUnityUnpause();

                // For example, display followed by dismissal with no completion callback in
                // between gives REWARD_FAILED; if the completion callback came in between, it
                // gives REWARD_SUCCESS.
                if (!m_HasCompletedRewardVideo)
                {
                    HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_FAILED);
                }
                else
                {
                    HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_SUCCESS);
                }
                
                // With both flags cleared, a repeated dismiss callback stops at the guard above.
                m_HasDisplayedRewardVideo = false;
                m_HasCompletedRewardVideo = false;
            }
        }
        private void OnDidClickRewardedVideo(ChartboostSDK.CBLocation location)
        {
            // A click counts as a close, so the next dismissal reports AD_DISMISSED.
            m_DidClickCloseAd = true;
            OnUnityUnpause();
        }
        /// <summary>
        /// Ignored once an ad has displayed; otherwise it completes the preload started by
        /// PreLoadAdService.
        /// </summary>
        private void OnDidCacheRewardedVideo(ChartboostSDK.CBLocation location)
        {
            if (m_DidDisplayAd)
            {
                return;
            }

            m_PreloadSuccess = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
        }
        private void OnDidFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
        {
            m_PreloadFailed = true;
            m_AdFailed = true;
            // It's possible this call occurred but the ad was showing, if this is the case then false out the completed flag
            m_HasDisplayedRewardVideo = false;
            m_HasCompletedRewardVideo = false;
            // Reports a cache failure even when the failure arrives while an ad is showing.
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);
        }
        private void OnDidCloseRewardedVideo(ChartboostSDK.CBLocation location)
        {
            OnAdClosed();
        }
        /// <summary>
        /// Only completion is recorded; the reward amount is not used.
        /// </summary>
        private void OnDidCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
        {
            m_HasCompletedRewardVideo = true;
        }

        //
        // PRIVATE HELPERS
        //
        private static void LogTelemetry(string name, ChartboostSDK.CBLocation location)
        {
            // Sends the event with the location's string form as its only attribute; the overload
            // below adds the error.
            var attributes = new Dictionary<string, string>()
            {
                {"location", location.ToString()}
            };
            EllaRix.LogEvent(name, attributes, false);
        }

        private static void LogTelemetry(string name, ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
        {
            var attributes = new Dictionary<string, string>()
            {
                {"location", location.ToString()},
                {"error", error.ToString()}
            };
            EllaRix.LogEvent(name, attributes, false);
        }

        /// <summary>
        /// Reports success and AD_DISMISSED only once per click or close, because it consumes the
        /// flag.
        /// </summary>
        private void OnAdDismissed()
        {
            if (m_DidClickCloseAd)
            {
                m_DidClickCloseAd = false;
                m_AdSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
            }
        }
        
        /// <summary>
        /// Called on close for both ad types. It sets the click flag, then reports a dismissal
        /// unless the status is already AD_DISMISSED (for example after a click without an age
        /// gate), in which case the flag stays set. AD_CLOSED_BY_USER is always sent last.
        /// </summary>
        private void OnAdClosed()
        {
            OnUnityUnpause();
            m_DidClickCloseAd = true;
            
            if (AdvertisementStatusHandler.CurrentAdvertisementService.AdvertisementStatus != AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED)
            {
                OnAdDismissed();
            }
            
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CLOSED_BY_USER);
        }
    }
}
