using Landano.Advertisements;
using Landano.Advertisements.Services;
using TelraTia.Configurations;
using UnityEngine;

#if MOPUB || MOPUB_MEDIATION
namespace Landano.MoPub
{
    /// <summary>
    /// MoPub Ad unit handler.
    /// </summary>
    public class MoPubAdHandler : AdHandler
    {

        private bool                    m_RewardGiven = false;

        /// <summary>
        /// Update the used service.
        /// </summary>
        /// <param name="ServiceUsed">Service used.</param>
        public void updateUsedService(string ServiceUsed)
        {
            AdvertisementHelper.SecondaryAdService  = ServiceUsed;
        }

        /// <summary>
        /// Calls the service.
        /// </summary>
        protected override void CallService()
        {
            base.CallService();

            if (m_AdType == AdConfig.AdType.Reward)
            {
                MoPubAndroid.ShowRewardedVideo(m_AdBeingProcessed.Id);
            }
            else
            {
                MoPubAndroid.RequestInterstitialAd(m_AdBeingProcessed.Id, string.Empty, string.Empty);
            }
        }

    #region Preloading Overrides

        protected override void PreLoadAdService(string id)
        {            
            base.PreLoadAdService(id);

            if (m_AdType == AdConfig.AdType.Reward && !MoPubAndroid.HasRewardedVideo(id))
            {
                MoPubAndroid.RequestRewardedVideo(id);
            }
            else
            {
                m_PreloadSuccess = true;
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
            }
        }

        #endregion

        #region MoPubCallbacks Event Listeners
        private void OnDisable()
        {
            //MoPub Callbacks
            MoPubManager.OnAdLoadedEvent -= onAdLoadedEvent;
            MoPubManager.OnAdFailedEvent -= onAdFailedEvent;
            MoPubManager.OnAdClickedEvent -= onAdClickedEvent;
            MoPubManager.OnAdExpandedEvent -= onAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent -= onAdCollapsedEvent;
            MoPubManager.OnInterstitialLoadedEvent -= onInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent -= onInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent -= onInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent -= onInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent -= onInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent -= onInterstitialExpiredEvent;
            MoPubManager.OnRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent -= onRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent -= onRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent -= onRewardedVideoLeavingApplicationEvent;
        }

        private void OnEnable()
        {
            // MoPub Callbacks
            MoPubManager.OnAdLoadedEvent += onAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += onAdFailedEvent;
            MoPubManager.OnAdClickedEvent += onAdClickedEvent;
            MoPubManager.OnAdExpandedEvent += onAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent += onAdCollapsedEvent;
            MoPubManager.OnInterstitialLoadedEvent += onInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += onInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent += onInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent += onInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent += onInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent += onInterstitialExpiredEvent;
            MoPubManager.OnRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent += onRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;
        }
        #region MOPUB SDK Callbacks
        private void onAdLoadedEvent(string adDetails, float height)
        {            
        }

        private void onAdFailedEvent(string adUnitId, string adDetails)
        {
            m_AdFailed      = true;
            m_AdSuccess     = false;
            
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
        }

        private void onAdClickedEvent(string adUnitId)
        {
        }

        private void onAdExpandedEvent(string adUnitId)
        {
        }

        private void onAdCollapsedEvent(string adUnitId)
        {
        }

        private void onInterstitialLoadedEvent(string adUnitId)
        {            
            MoPubAndroid.ShowInterstitialAd(m_AdBeingProcessed.Id);
        }

        private void onInterstitialFailedEvent(string adUnitId, string adDetails)
        {
            m_AdFailed      = true;
            m_AdSuccess     = false;
            
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
        }

        private void onInterstitialShownEvent(string adUnitId)
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
        }

        private void onInterstitialClickedEvent(string adUnitId)
        {
        }

        private void onInterstitialDismissedEvent(string adUnitId)
        {
            m_AdSuccess     = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
        }

        private void onInterstitialExpiredEvent(string adUnitId)
        {
            m_AdFailed      = true;
            m_AdSuccess     = false;
            
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
        }

        private void onRewardedVideoLoadedEvent(string adUnitId)
        {
            m_PreloadSuccess = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
        }

        private void onRewardedVideoFailedEvent(string adUnitId, string adDetails)
        {
            m_PreloadFailed     = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);
        }

        private void onRewardedVideoExpiredEvent(string adUnitId)
        {
        }

        private void onRewardedVideoShownEvent(string adUnitId)
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
        }

        private void onRewardedVideoFailedToPlayEvent(string adUnitId, string adDetails)
        {
            m_AdFailed      = true;
            m_AdSuccess     = false;

            HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_FAILED);

            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
        }

        private void onRewardedVideoReceivedRewardEvent(string adUnitId, string currencyType, float amount)
        {
            m_RewardGiven   = true;
        }

        private void onRewardedVideoClosedEvent(string adUnitId)
        {
            if (m_RewardGiven)
            {
                m_RewardGiven = false;
                HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_SUCCESS);
            }

            m_AdSuccess = true;
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
        }

        private void onRewardedVideoLeavingApplicationEvent(string adUnitId)
        {
        }

        #endregion MOPUB SDK Callbacks
        #endregion  
    }//Class: MoPubAdHandler
}//Namespace: Landano.MoPub
#endif
