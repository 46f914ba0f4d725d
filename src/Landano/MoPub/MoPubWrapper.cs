using System;
using System.Linq;
using System.Collections.Generic;
using TelraTia.Configurations;
using Landano.Advertisements;
using Landano.Advertisements.Configurations;
using Landano.MoPub.Configurations;
using UnityEngine;

#if MOPUB || MOPUB_MEDIATION
namespace Landano.MoPub
{
    public class MoPubWrapper : AdWrapper
    {
        public MoPubWrapper() : base()
        {
        }

        private const string MODULE_KEY = "MOPUB";

        /// <summary>
        /// Loads the mopub addon.
        /// </summary>
        public static void Load()
        {			
			RegisterService<MoPubWrapper>(MODULE_KEY);			
        }

        /// <summary>
        /// Initialize MoPub Configurations
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!m_IsAdFeaturesIntialized && m_Configuration.Enabled && m_IsUpdatedFromServer)
            {
                m_IsAdFeaturesIntialized    = true;
                string adUnitId             = string.Empty;
                foreach (AdConfig.AdEntry adUnit in m_Configuration.Locations)
                {
                    if (!string.IsNullOrEmpty(adUnit.Id))
                    {
                        adUnitId            = adUnit.Id;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(adUnitId))
                {
                    m_IsAdFeaturesIntialized    = false;
                    return;
                }

                MoPubManager.OnSdkInitializedEvent  += LoadMoPubPlugins;
                MoPubAndroid.InitializeSdk(adUnitId);
            }
        }

        /// <summary>
        /// Determines whether this instance is reward ad loaded the specified adUnit.
        /// </summary>
        /// <returns><c>true</c> if this instance is reward ad loaded the specified adUnit; otherwise, <c>false</c>.</returns>
        /// <param name="adUnit">Ad unit.</param>
        public override bool IsRewardAdLoaded(string adUnit)
        {
            return MoPubAndroid.HasRewardedVideo(adUnit);            
        }

        /// <summary>
        /// Gets the wrapper configuration.
        /// </summary>
        /// <returns>The wrapper configuration.</returns>
        protected override DynamicConfiguration GetWrapperConfiguration()
        {
            return DynamicConfiguration.Create<MoPubConfiguration>();
        }

        protected override void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
            base.HandleAd(sortedAds, callback);

            GetHandlerInstance<MoPubAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
        }

        protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
        {
            base.HandlePreLoadRewardVideos(sortedAds, callback);
            GetHandlerInstance<MoPubAdHandler>().ManagePreloadRewardVideo(sortedAds, callback);
        }

        protected override void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
        {
            base.StartCacheStatusCheck(adEntry, callback);
            GetHandlerInstance<MoPubAdHandler>().ManagePreloadRewardVideo(adEntry, callback);
        }

        private void LoadMoPubPlugins(string adUnit)
        {
            MoPubManager.OnSdkInitializedEvent  -= LoadMoPubPlugins;
            List<String> interstitialAdUnits    = new List<string>();
            List<String> rewardAdUnits          = new List<string>();

            foreach (AdConfig.AdEntry adUnitId in m_Configuration.Locations)
            {
                if (adUnitId.Id != null)
                {
                    var type = adUnitId.AdType();
                    switch (type)
                    {
                        case AdConfig.AdType.Reward:
                            if (!rewardAdUnits.Contains(adUnitId.Id))
                            {
                                rewardAdUnits.Add(adUnitId.Id);
                            }
                            break;

                        case AdConfig.AdType.Interstitial:
                            if (!interstitialAdUnits.Contains(adUnitId.Id))
                            {
                                interstitialAdUnits.Add(adUnitId.Id);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            if (rewardAdUnits.Count > 0)
            {
                MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(rewardAdUnits.ToArray());
            }
            if (interstitialAdUnits.Count > 0)
            {                
                MoPubAndroid.LoadInterstitialPluginsForAdUnits(interstitialAdUnits.ToArray());
            }
            SetInitComplete();
        }
    }//Class: MoPubWrapper
}//Namespace: Landano.MoPub
#endif
