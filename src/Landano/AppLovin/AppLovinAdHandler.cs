/*
 * Runs AppLovin interstitial and rewarded ads for the shared ad flow. The base class picks an ad
 * and calls CallService or PreLoadAdService, and the SDK answers with string events handled in
 * onAppLovinEventReceived. Each event sets the base class's success or failure flags and forwards
 * a matching status to the current advertisement service. A reward approval is held until the ad
 * is hidden, so the reward result is reported only when the player dismisses the ad.
 */
using UnityEngine;
using Landano.Advertisements;
using Landano.Advertisements.Services;
using System;
using System.Linq;
namespace Landano.AppLovin
{
    public class AppLovinAdHandler : AdHandler
    {
        /// <summary>
        /// Set when the SDK approves a reward and cleared once the reward result is reported on
        /// hide, linking those two separate events.
        /// </summary>
        private bool m_RewardGiven;
        /// <summary>
        /// The first two are matched by substring in the event handler, so any event name
        /// containing them is caught there; the rest must match exactly.
        /// </summary>
        private const string AD_EVENT_DISPLAYED = "DISPLAYED";
        private const string AD_EVENT_LOAD_FAILED = "LOADFAILED";
        private const string AD_EVENT_REWARDED_APPROVED = "REWARDAPPROVED";

        private const string HIDDENREWARDED = "HIDDENREWARDED";
        private const string HIDDENINTER = "HIDDENINTER";
        private const string LOADEDREWARDED = "LOADEDREWARDED";
        private const string LOADEDINTER = "LOADEDINTER";
        private const string LOADREWARDEDFAILED = "LOADREWARDEDFAILED";
        private const string REWARDREJECTED = "REWARDREJECTED";

        /// <summary>
        /// Shows m_AdBeingProcessed as a rewarded or plain interstitial, chosen by m_AdType; the
        /// outcome arrives later as events.
        /// </summary>
        protected override void CallService()
        {
            base.CallService();
            if (m_AdType == AdConfig.AdType.Reward)
            {
                global::AppLovin.ShowRewardedInterstitial(m_AdBeingProcessed.Id);
            }
            else
            {
                global::AppLovin.ShowInterstitial(m_AdBeingProcessed.Id);
            }
        }

        /// <summary>
        /// Only reward ads are preloaded, and the SDK calls ignore the given id and pass null. If
        /// an ad is already ready, no load starts, so success is reported here directly.
        /// </summary>
        protected override void PreLoadAdService(string id)
        {
            base.PreLoadAdService(id);
            if (m_AdType == AdConfig.AdType.Reward)
            {
                if (!global::AppLovin.IsIncentInterstitialReady(null))
                {
                    global::AppLovin.LoadRewardedInterstitial(null);
                }
                else
                {
                    m_PreloadSuccess = true;
                    AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
                }
            }
        }
        private void OnEnable()
        {
            // The SDK is given this GameObject's name to address its events.
            global::AppLovin.SetUnityAdListener(gameObject.name);
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Branches are tested in order, substring checks first; an event matching none of them is
        /// ignored.
        /// </summary>
        private void onAppLovinEventReceived(string anEvent)
        {
            if (anEvent.Contains(AD_EVENT_LOAD_FAILED))
            {
                m_AdFailed = true;
                m_PreloadFailed = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);
            }
            else if (anEvent.Contains(AD_EVENT_DISPLAYED))
            {
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
            }
            else if (anEvent.Equals(AD_EVENT_REWARDED_APPROVED))
            {
                m_RewardGiven = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_REWARD_RECEIVED);
            }
            else if (anEvent.Equals(HIDDENREWARDED) || anEvent.Equals(HIDDENINTER))
            {
                // The reward result is sent before the dismissal status, and only if approval
                // arrived earlier; for a plain interstitial only the dismissal is sent.
                if (m_RewardGiven)
                {
                    HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_SUCCESS);
                    m_RewardGiven = false;
                }
                // A hidden ad counts as success for the base flow even when no reward was given.
                m_AdSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
            }
            else if (anEvent.Equals(LOADEDREWARDED))
            {
                m_PreloadSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
            }
            else if (anEvent.Equals(LOADREWARDEDFAILED))
            {
                m_PreloadFailed = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);
            }
            else if (anEvent.Equals(REWARDREJECTED))
            {
                // A rejected reward is reported both as a failed reward and as a display failure.
                HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_FAILED);
                m_AdFailed = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
            }
        }
    }
}
