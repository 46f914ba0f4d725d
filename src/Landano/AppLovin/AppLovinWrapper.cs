/*
 * Registers AppLovin as an ad service and starts the SDK once its configuration is enabled and has
 * been updated from the server. Showing, preloading and cache checks each run the base behaviour
 * first. They then pass the sorted ad entries and callback to the AppLovinAdHandler instance,
 * which reports results through the advertisement service.
 */
using System;
using UnityEngine;
using TelraTia;
using TelraTia.Configurations;
using Landano.Advertisements;
using System.Linq;
using Landano.AppLovin;
using Landano.AppLovin.Configurations;
using Newtonsoft.Json;

namespace Landano.AppLovin {
    public class AppLovinWrapper : AdWrapper
    {
        /// <summary>
        /// Key under which Load registers this wrapper.
        /// </summary>
        private const string MODULE_KEY = "APPLOVIN";

        public static void Load()
        {
            RegisterService<AppLovinWrapper>(MODULE_KEY);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Runs at most once, because the flag is set after it succeeds; until the
            // configuration is enabled and updated from the server, this method neither starts the
            // SDK nor signals completion.
            if (!m_IsAdFeaturesIntialized && m_Configuration.Enabled && m_IsUpdatedFromServer)
            {
                // An empty key skips SetSdkKey, but the SDK is still initialized.
                if (!string.IsNullOrEmpty(m_Configuration.SDKPrimaryID))
                {
                    global::AppLovin.SetSdkKey(m_Configuration.SDKPrimaryID);
                }
                global::AppLovin.InitializeSdk();
                m_IsAdFeaturesIntialized = true;
                SetInitComplete();
            } 
        }

        public override bool IsRewardAdLoaded(string adUnit)
        {
           // adUnit is ignored; readiness is checked with null, as in the handler's preload.
           return global::AppLovin.IsIncentInterstitialReady(null);
        }

        protected override DynamicConfiguration GetWrapperConfiguration()
        {
            return DynamicConfiguration.Create<AppLovinConfiguration>();
        }

        protected override void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
            base.HandleAd(sortedAds, callback);
            GetHandlerInstance<AppLovinAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
        }

        protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<Landano.Advertisements.AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
        {
            base.HandlePreLoadRewardVideos(sortedAds, callback);
            GetHandlerInstance<AppLovinAdHandler>().ManagePreloadRewardVideo(sortedAds, callback);
        }

        protected override void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
        {
            base.StartCacheStatusCheck(adEntry, callback);
            // Cache checks reuse the handler's preload path.
            GetHandlerInstance<AppLovinAdHandler>().ManagePreloadRewardVideo(adEntry, callback);
        }

    }
}
