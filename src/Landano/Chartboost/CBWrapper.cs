/*
 * Plugs the ChartboostSDK into the AdWrapper framework. Load registers it as a service under a
 * module key. Initialize runs only when the configuration has a primary ID, is enabled and has
 * been updated from the server. It then creates a GameObject carrying the SDK component, passes
 * the IDs and that object's name to CBExternal, turns off auto-caching and waits for didInitialize
 * before calling SetInitComplete. Ad display and reward-video preloading run the base class first
 * and then go to a ChartboostAdHandler. Static members raise a no-internet event and open an
 * age-gate popup through FlowManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using ChartboostSDK;

using Landano.Advertisements;
using static Landano.Advertisements.AdConfig;
using Landano.Chartboost.Configurations;



namespace Landano.Chartboost
{
    public class CBWrapper : AdWrapper
    {
        #region Constants

        public const string CHARTBOOST_AGE_GATE_POPUP_VIEW = "CHARTBOOST_AGE_GATE_POPUP";

        private const string FLOW_ACTION_GO_TO_CHARTBOOST_AGE_GATE_POPUP = "GO_TO_CHARTBOOST_AGE_GATE_POPUP";
        private const string MODULE_KEY = "CHARTBOOST";
        #endregion

        #region Fields

        /// <summary>
        /// Static, so every wrapper instance shares one SDK GameObject; it is also passed as the
        /// age-gate flow parameter.
        /// </summary>
        private static GameObject m_ChartboostInstance;

        #endregion

        #region Accessors / Mutators

        /// <summary>
        /// Raised by PopHasNoInternet for anyone who has subscribed.
        /// </summary>
        public static event Action HasNoInternet;

        public static bool HasDisplayedNonRewardedAd
        {
            get
            {
                return ChartboostAdHandler.HasDisplayedNonRewardedAd;
            }
        }

        protected override TelraTia.Configurations.DynamicConfiguration GetWrapperConfiguration()
        {
            return TelraTia.Configurations.DynamicConfiguration.Create<ChartboostConfiguration>();
        }

        #endregion

        #region Functions

        /// <summary>
        /// The base class runs first, then the handler starts loading the sorted reward entries,
        /// receiving the same callback.
        /// </summary>
        protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
        {
            base.HandlePreLoadRewardVideos(sortedAds, callback);
            GetHandlerInstance<ChartboostAdHandler>().ManagePreloadRewardVideo(sortedAds, callback);
        }


        protected override void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
            base.HandleAd(sortedAds, callback);
            GetHandlerInstance<ChartboostAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
        }


        /// <summary>
        /// Cache checks reuse the same handler preload path as HandlePreLoadRewardVideos.
        /// </summary>
        protected override void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
        {
            base.StartCacheStatusCheck(adEntry, callback);
            GetHandlerInstance<ChartboostAdHandler>().ManagePreloadRewardVideo(adEntry, callback);
        }



        public static void Load()
        {
            RegisterService<CBWrapper>(MODULE_KEY);
        }



        /// <summary>
        /// True as soon as any configured location's Type exactly matches the name of
        /// AdType.Reward; a missing configuration or location array gives false.
        /// </summary>
        public override bool IsAdsSDK()
        {
            if(Configuration != null)
            {
                AdConfig.AdEntry[] aData = Configuration.Locations;

                if (aData != null)
                {
                    for (int i = 0; i < aData.Length; i++)
                    {
                        if (aData[i].Type.Equals(AdType.Reward.ToString()))
                        {
                            return true;
                        }
                    }
                }
            }
           

            return false;

        }


        public override bool IsRewardAdLoaded(string adUnit)
        {
            // Builds the SDK location from the ad unit name and asks the SDK whether a rewarded
            // video is cached there.
            CBLocation location = CBLocation.locationFromName(adUnit);
            return ChartboostSDK.Chartboost.hasRewardedVideo(location);
        }


        public override void Initialize()
        {
            base.Initialize();

            // Only initialize once.
            if (!m_IsAdFeaturesIntialized && 
                m_Configuration.SDKPrimaryID != null && 
                m_Configuration.Enabled && 
                m_IsUpdatedFromServer)
            {
                // Set before the setup calls, so any later Initialize call skips setup even if the
                // SDK has not yet reported back.
                m_IsAdFeaturesIntialized = true;

                // Order matters: InitializeChartboostValues creates the SDK GameObject whose name
                // SetUpMetricsAndVariables then hands to CBExternal.
                InitializeChartboostValues();
                SetUpMetricsAndVariables();

                // Subscribed after setup; the handler removes itself on its first call, so
                // completion is handled once.
                ChartboostSDK.Chartboost.didInitialize += OnSDKInitializeComplete;
              
            }
        }


        public static void PopHasNoInternet()
        {
            if(HasNoInternet != null)
            {
                HasNoInternet();
            }
        }


        public static void ShowAgeGate()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["LOCATION"] = AdvertisementHelper.LocationBeingShown;
            parameters["PARAMETER"] = m_ChartboostInstance;

            // When TriggerAction returns false the popup never opens, so the SDK is told at once
            // that the age gate was not passed.
            if (!FlowManager.Instance.TriggerAction
                (
                    FLOW_ACTION_GO_TO_CHARTBOOST_AGE_GATE_POPUP, parameters,
                    null,
                    UnityEngine.SceneManagement.LoadSceneMode.Additive
                )
            )
            {
                ChartboostSDK.Chartboost.didPassAgeGate(false);
            }
        }


        // Page for debug use, creates all possible locations for testing
        [System.Diagnostics.Conditional("ADVERTISEMENT_CONSOLE")]
        public void TriggerAllLocations()
        {
            // Shows an interstitial for every configured location id in turn; calls to this method
            // are only kept in builds that define ADVERTISEMENT_CONSOLE.
            for (int i = 0; i < m_Configuration.Locations.Length; i++)
            {
                AdConfig.AdEntry data = m_Configuration.Locations[i];
                CBLocation location = CBLocation.locationFromName(data.Id);
                ChartboostSDK.Chartboost.showInterstitial(location);
            }
        }

        public bool locationIsValid(string name)
        {
            bool valid = false;
            // Substring match across all locations: for example, "Main" is valid if any Location
            // string contains it, such as "MainMenu"; an empty location list gives false.
            for (int i = 0; i < m_Configuration.Locations.Length; i++)
            {
                AdConfig.AdEntry data = m_Configuration.Locations[i];
                valid |= data.Location.Contains(name);
            }

            return valid;
        }


        // Functions creating metrics for Chartboost
        private void SetUpMetricsAndVariables()
        {
            string primaryID = m_Configuration.SDKPrimaryID;
            string secondaryID = m_Configuration.SDKSecondaryID;
            CBExternal.init(primaryID, secondaryID);
            CBExternal.setGameObjectName(m_ChartboostInstance.name);
            // Turns off the SDK's automatic caching, leaving ad loading to explicit requests such
            // as the preload path.
            ChartboostSDK.Chartboost.setAutoCacheAds(false);

            DisplayInitLogs();
        }


        // Initializes Chartboost values
        private void InitializeChartboostValues()
        {
            // A disabled configuration destroys any existing SDK object; an enabled one creates it
            // only when none exists, so repeated calls never add a second SDK component.
            if (!m_Configuration.Enabled)
            {
                GameObject.Destroy(m_ChartboostInstance);
            }
            else
            {
                if (m_ChartboostInstance == null)
                {
                    m_ChartboostInstance = new GameObject("Chartboost");
                    m_ChartboostInstance.AddComponent<ChartboostSDK.Chartboost>();
                }
            }
        }


        private void DisplayInitLogs()
        {
            for (int i = 0; i < m_Configuration.Locations.Length; i++)
            {
                AdConfig.AdEntry data = m_Configuration.Locations[i];
            }
        }

        #endregion

        #region Event Handlers

        // Called at the end of Chartboost Initialization
        private void OnSDKInitializeComplete(bool initialized)
        {
            // Completion is reported whatever the initialized argument says.
            ChartboostSDK.Chartboost.didInitialize -= OnSDKInitializeComplete;
            SetInitComplete();
        }

        #endregion
    }
}
