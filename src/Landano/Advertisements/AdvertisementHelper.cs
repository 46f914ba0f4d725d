/*
 * Coordinates showing and preloading ads across registered ad services, all through shared static
 * state. The configuration is created lazily and loaded. When the server answers, the code resets
 * stored counters if the country changed, refreshes the underage flag and initializes the
 * configured services. Show and preload requests copy the configured services into a queue ordered
 * by their value and try them one at a time through asynchronous callbacks, moving to the next
 * service on failure. m_CurrentProcessingAdService doubles as a busy marker, so a show, a preload
 * or a cache status check only starts when no other is running. Per-location attempt counts are
 * persisted through SaveManager, and results go out through deduplicated static events and
 * telemetry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements.Configurations;
using Landano.Advertisements.Services;
using Landano.Advertisements.Utilities;
using TelraTia.AgeGates;
using TelraTia.Configurations;
using TelraTia.DataServerClientModule;
using TelraTia.Telemetry;

namespace Landano.Advertisements
{
    public static class AdvertisementHelper
    {
        #region Events

        /// <summary>
        /// Each backing event starts with an empty delegate, so the plain invocations below never
        /// meet a null delegate even with no subscribers.
        /// </summary>
        private static event Action m_OnAdSuccess = delegate () { };
        private static event Action m_OnAdFailure = delegate () { };
        private static event Action m_OnAdResult = delegate () { };
        private static event Action m_AdvertisementsReady = delegate () { };
        private static event Action<bool, string> m_OnPreloadResult = delegate (bool result, string locationName) { };
        private static event Action<AdRewardInfo.eRewardResult, AdRewardInfo> m_OnAdRewardResult = delegate (AdRewardInfo.eRewardResult result, AdRewardInfo rewardInfo) { };

        public static event Action OnAdSuccess
        {
            // Removing before adding keeps a handler registered at most once, even when the same
            // handler subscribes repeatedly; the other public events below follow the same
            // pattern.
            add
            {
                m_OnAdSuccess -= value;
                m_OnAdSuccess += value;
            }
            remove { m_OnAdSuccess -= value; }
        }

        public static event Action OnAdFailure
        {
            add
            {
                m_OnAdFailure -= value;
                m_OnAdFailure += value;
            }
            remove { m_OnAdFailure -= value; }
        }

        public static event Action AdvertisementsReady
        {
            add
            {
                m_AdvertisementsReady -= value;
                m_AdvertisementsReady += value;
            }
            remove { m_AdvertisementsReady -= value; }
        }

        public static event Action OnAdResult
        {
            add
            {
                m_OnAdResult -= value;
                m_OnAdResult += value;
            }
            remove { m_OnAdResult -= value; }
        }

        public static event Action<AdRewardInfo.eRewardResult, AdRewardInfo> OnAdRewardResult
        {
            add
            {
                m_OnAdRewardResult -= value;
                m_OnAdRewardResult += value;
            }
            remove { m_OnAdRewardResult -= value; }
        }

        public static event Action<bool, string> OnPreloadResult
        {
            add
            {
                m_OnPreloadResult -= value;
                m_OnPreloadResult += value;
            }
            remove { m_OnPreloadResult -= value; }
        }

        #endregion Events

        #region Delegates

        /// <summary>
        /// These are replaceable hooks whose defaults allow ads. Initialize swaps IsPaidUser for
        /// AdStoreInfo.IsPaidUser, and ShowAd checks CanShowAdvertisements again before each
        /// service attempt.
        /// </summary>
        public static Func<bool> IsPaidUser = () => { return false; };
        public static Func<bool> IsFreeLoopCompleted = () => { return true; };
        public static Func<bool> CanShowAdvertisements = () => { return true; };

        #endregion Delegates

        #region Attributes

        /// <summary>
        /// Action keys looked up in Configuration.FilterActions by
        /// IsAdvertisementMixedAudienceGateEnabledByCountry.
        /// </summary>
        private static class FilterActionKeys
        {
            public const string DISABLED_COUNTRIES_ACTION = "DisabledMixedAudienceAgeGate";
            public const string ENABLED_COUNTRIES_ACTION = "EnabledMixedAudienceAgeGate";
        }

        private static class FilterActionValues
        {
            /// <summary>
            /// Key, inside each filter action's Hashtable, that holds the ArrayList of country
            /// codes.
            /// </summary>
            public const string COUNTRIES = "Countries";
        }

        #endregion Attributes
        #region Constants

        public const string PROMO_TOGGLE_KEY = "AdvertisementPromoKey";

        private const string MODULE_KEY = "AdvertisementHelper";
        private const string AD_IMPRESSION = "ADIMPRESSION";
        private const string AD_PROMPT = "ADPROMPT";
        private const string CACHE_STATUS_TIMESTAMP_KEY = "LAST_CACHE_STATUS_TIMESTAMP";
        private const string CACHE_STATUS_KEY = "LAST_CACHE_STATUS";
        private const string MIXED_AUDIENCE_AGE_FLOW = "GO_TO_MIXED_AUDIENCE_AGE_GATE";
        private const string AGE_GATE_FLOW = "GO_TO_AGE_GATE";
        private const string STORE_COUNTRY_CODE = "STORE_COUNTRY_CODE";
        private const string UNKNOWN_CODE = "UNKNOWN";
        private const string WARNING_FREQUENCY = "AdvertisementWarningFrequency";
        private const string LAST_COUNTRY_INITIALIZED = "_LastCountryInitialized";
        /// <summary>
        /// The preload name queue is trimmed only when its count exceeds this value before an
        /// enqueue. With a count of 10 nothing is dequeued and the count becomes 11; with 11, one
        /// is dequeued and one added. So the queue holds up to 11 names.
        /// </summary>
        private const int PRELOAD_SERVICE_NAME_MAX = 10;


        #endregion Constants

        #region Attributes

        /// <summary>
        /// True from the moment ShowInterstitial starts trying services until
        /// ShowInterstitialFinished.
        /// </summary>
        private static bool m_IsAttemptingToShowAd = false;
        private static bool m_IsProcessCaching = false;
        /// <summary>
        /// Cleared by the first successful cache status report; after that, failed reports no
        /// longer start further checks.
        /// </summary>
        private static bool m_CanCheckCacheStatus = true;
        private static bool m_InitializeStared = false;
        private static bool m_InitializeCompleted = false;
        private static bool m_IsPreloadSuccess = false;

        private static string m_LocationBeingShown = string.Empty;
        private static string m_LocationBeingCached = string.Empty;
        private static string m_LocationPrefix = string.Empty;
        private static string m_ViewLocation = string.Empty;
        private static string m_LastCachedAdService = string.Empty;
        private static string m_SecondaryAdService = string.Empty;
        /// <summary>
        /// Persisted under LAST_COUNTRY_INITIALIZED and compared by CheckCountryChange to detect a
        /// country switch.
        /// </summary>
        private static string m_LastCountryInitialized;

        private static AdConfig.AdType m_CurrentAdType = AdConfig.AdType.Interstitial;

        private static AdvertisementHelperConfiguration m_Configuration;
        private static AdService m_CurrentProcessingAdService;

        /// <summary>
        /// In-memory copy of per-location attempt counts. Each count is persisted with the location
        /// name itself as the save key.
        /// </summary>
        private static Dictionary<string, int> m_LocationAttemptCount = new Dictionary<string, int>();
        /// <summary>
        /// Services still to try for the current show or preload, lowest value first. Both paths
        /// share this one queue.
        /// </summary>
        private static Queue<KeyValuePair<string, int>> m_ListOfAdServices = new Queue<KeyValuePair<string, int>>();
        /// <summary>
        /// Names of services that preloaded successfully, oldest first. ADPROMPT telemetry consumes
        /// them.
        /// </summary>
        private static Queue<string> m_PreloadServiceName = new Queue<string>();

        /// <summary>
        /// Pending cache status callbacks, one per service name, processed one at a time by
        /// CacheStatusCheck.
        /// </summary>
        private static Dictionary<string, Action> m_OnStartCacheStatusCheck = new Dictionary<string, Action>();
        /// <summary>
        /// Registered wrappers keyed by the name given at registration. ShowAd, CacheRewardAd and
        /// CacheStatusCheck look keys up upper-cased, so a service is found there only if it was
        /// registered under an upper-case name.
        /// </summary>
        private static Dictionary<string, AdService> m_Advertisements = new Dictionary<string, AdService>();

        private static double m_LastShownTime = 0;
        private static float m_RequestedReward = 0.0f;
        private static bool m_OnServerResponseReceived;

        #endregion Attributes

        #region Properties

        public static AdvertisementHelperConfiguration Configuration
        {
            // Going through this getter creates and loads the configuration on first use, even
            // before Initialize has run.
            get
            {
                InitConfigurations();
                return m_Configuration;
            }
        }
        public static bool Initialized { get { return m_InitializeCompleted; } }
        public static bool IsAdvertisementEnabled { get { return Configuration.Enabled; } }
        public static bool IsAttemptingToShowAd { get { return m_IsAttemptingToShowAd; } }
        public static string LocationBeingShown { get { return m_LocationBeingShown; } }
        public static string LocationPrefix { get { return m_LocationPrefix; } }
        public static AdService CurrentProcessingAdService { get { return m_CurrentProcessingAdService; } }
        public static bool IsRewardPreloaded { get { return m_IsPreloadSuccess; } }
        public static string SecondaryAdService { get { return m_SecondaryAdService; } set { m_SecondaryAdService = value; } }
        public static AdConfig.AdType CurrentAdType { get { return m_CurrentAdType; } set { m_CurrentAdType = value; } }

        /// <summary>
        /// Written true by UpdateCacheStatus on success and removed on a failed check. It reads
        /// false when absent.
        /// </summary>
        public static bool HasSuccessfullyCachedAnAd { get { return SaveManager.Instance.Load(CACHE_STATUS_KEY, false); } }
        public static double LastCacheStatusCheck
        {
            // Stored as a Unix timestamp string. The value is 0 when nothing is stored or the text
            // does not parse.
            get
            {
                double timestamp = 0.0;
                double.TryParse(SaveManager.Instance.Load(CACHE_STATUS_TIMESTAMP_KEY, string.Empty), out timestamp);
                return timestamp;
            }
        }

        public static double LastShownTime
        {
            get { return m_LastShownTime; }
        }
        #endregion Properties

        #region Public

        // Initialization
        public static void Initialize()
        {
            // Only the first call proceeds. OnInternetStatusChanged calls this again on every
            // reconnection, and those later calls do nothing.
            if (m_InitializeStared)
            {
                return;
            }
            m_InitializeStared = true;
            RenmeRio.Instance.RegisterCallback(OnInternetStatusChanged);
            // Defaults to the current client country, so a first run stores no earlier country and
            // triggers no reset.
            m_LastCountryInitialized = SaveManager.Instance.Load(LAST_COUNTRY_INITIALIZED,
                                    DataServerClient.Instance.ClientCountryCode);
            IsPaidUser = AdStoreInfo.IsPaidUser;
            InitConfigurations();
        }

        public static void PreLoadInterstitial(string location)
        {
            // Skipped entirely while any show, preload or status check holds the busy slot. The
            // location is recorded even when ads are disabled.
            if (m_CurrentProcessingAdService == null)
            {
                m_LocationBeingCached = location;
                if (IsAdvertisementEnabled)
                {
                    m_ListOfAdServices.Clear();
                    // The queue is sorted ascending by value. For example, {A:2, B:1} tries B
                    // first, then A.
                    m_ListOfAdServices = new Queue<KeyValuePair<string, int>>(from entry in Configuration.ListOfAdServices orderby entry.Value select entry);
                    CacheRewardAd();
                }
            }
        }

        public static void ShowTelemetryInterstitial(string eventName, string locationPrefix = "")
        {
            // Telemetry event names double as ad locations here, and only whitelisted names show
            // an ad. ADIMPRESSION, the event this class logs after a shown ad, is excluded.
            if ((IsAdvertisementEnabled) &&
                (eventName != AD_IMPRESSION) &&
                (Configuration.ListOfEnabledTelemetryLocations.Contains(eventName)))
            {
                ShowInterstitial(eventName, 0, locationPrefix);
            }
        }

        public static ArrayList CountriesFilteredByAction(string action)
        {
            // The method returns the list object held in the configuration itself, or a new empty
            // list when the action or its Countries entry is missing. The casts assume the action
            // maps to a Hashtable and the countries to an ArrayList.
            ArrayList countries = new ArrayList();
            if (Configuration.FilterActions.ContainsKey(action))
            {
                Hashtable countriesParams = (Hashtable)Configuration.FilterActions[action];

                if (countriesParams.ContainsKey(FilterActionValues.COUNTRIES))
                {
                    countries = (ArrayList)countriesParams[FilterActionValues.COUNTRIES];
                }
            }
            return countries;
        }

        public static void RegisterAdvertisement(AdWrapper advertisement, string serviceName)
        {
            // A later registration under the same name replaces the earlier one. Each new service
            // gets value 0.
            AdService adService = new AdService(serviceName, advertisement, 0);
            m_Advertisements[serviceName] = adService;
        }

        public static bool IsAdvertisementMixedAudienceGateEnabledByCountry()
        {
            ArrayList blackListCountries = CountriesFilteredByAction(FilterActionKeys.DISABLED_COUNTRIES_ACTION);
            ArrayList whiteListCountries = CountriesFilteredByAction(FilterActionKeys.ENABLED_COUNTRIES_ACTION);
            string countryCode = DataServerClient.Instance.ClientCountryCode;

            // A non-empty enabled list takes precedence and alone decides the result. For example,
            // enabled [US] with disabled [US] gives true for US and false for FR. With both lists
            // empty, the gate is enabled.
            if (whiteListCountries.Count > 0)
            {
                return whiteListCountries.Contains(countryCode);
            }
            else if (blackListCountries.Count > 0)
            {
                return !blackListCountries.Contains(countryCode);
            }
            return true;
            
        }

        public static void ShowInterstitial(string location, float reward = 0, string locationPrefix = "")
        {
            if (IsAdvertisementEnabled == false)
            {
                m_OnAdFailure();
                ShowInterstitialFinished();
                return;
            }

            // A busy slot fires only the failure event. ShowInterstitialFinished is skipped so the
            // state of the running operation is not reset.
            if (m_CurrentProcessingAdService != null)
            {
                m_OnAdFailure();
                return;
            }

            if (Configuration.ListOfDisabledLocations.Contains(location))
            {
                m_OnAdFailure();
                ShowInterstitialFinished();
                return;
            }

            if (!RenmeRio.Instance.IsInternetReachable)
            {
                m_OnAdFailure();
                ShowInterstitialFinished();
                return;
            }

            // The view name is remembered so ShowAd can abandon the attempt if the user leaves
            // this view while services are being tried.
            if (FlowManager.Instance.CurrentView != null)
            {
                m_ViewLocation = FlowManager.Instance.CurrentView.name;
            }
            else
            {
                m_ViewLocation = string.Empty;
            }

            m_ListOfAdServices = new Queue<KeyValuePair<string, int>>(from entry in Configuration.ListOfAdServices orderby entry.Value select entry);
            if (m_ListOfAdServices.Count > 0)
            {
                m_LocationBeingShown = location;
                m_LocationPrefix = locationPrefix;
                m_IsAttemptingToShowAd = true;
                // The count is raised before the first service attempt, so services receive a
                // count that includes this attempt. For example, a stored 2 becomes 3.
                IncreaseAttempt();
                m_RequestedReward = reward;
                ShowAd();
            }
            else
            {
                m_ViewLocation = string.Empty;
                m_OnAdFailure();
                ShowInterstitialFinished();
            }
        }

        public static bool ShouldShowAdvertisementWarning()
        {
            // This reuses the per-location attempt counter under the WARNING_FREQUENCY key, and
            // counts every call even when warnings are disabled. m_LocationBeingShown keeps this
            // value until ShowInterstitial or ShowInterstitialFinished changes it.
            m_LocationBeingShown = WARNING_FREQUENCY;
            int attempt = IncreaseAttempt();
            if (!Configuration.AdvertisementWarningEnabled)
            {
                return false;
            }

            if (Configuration.AdvertisementWarningShowOnce)
            {
                // Show-once mode returns true only when the persisted count is exactly 1, which is
                // the first call ever or the first call after the counter was removed.
                return (attempt == 1);
            }
            // With a frequency of 3, the warning shows on calls 3, 6 and 9. A frequency of 0 or
            // below never shows it.
            if ((Configuration.AdvertisementWarningFrequency > 0) &&
                (attempt % Configuration.AdvertisementWarningFrequency == 0))
            {
                return true;
            }

            return false;
        }

        public static AdvertisementAdConfig.eWarningViewAction GetWarningViewAction()
        {
            return Configuration.WarningViewAction;
        }

        public static bool ShouldShowMessageBox()
        {
            return (Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX);
        }

        public static bool ShouldShowAgeGateAfterMessageBox()
        {
            return (Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX_AGE_GATE);
        }

        public static bool ShouldShowMessageBoxAfterAgeGate()
        {
            return (Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.AGE_GATE_MESSAGE_BOX);
        }

        public static bool ShouldExitOnAgeGateFailure()
        {
            return (Configuration.ExitOnAdvertisementAgeGateFail);
        }

        public static bool ShouldRemoveAdvertisementOnAgeGateFail()
        {
            return (Configuration.RemoveAdvertisementOnAgeGateFail);
        }

        public static AgeGate.eChallengeType GetChallengeType()
        {
            return (Configuration.ChallengeType);
        }

        public static string GetFlowAction()
        {
            // Only the custom mixed-audience challenge routes to the mixed-audience flow. Every
            // other challenge type uses the plain age gate flow.
            if (Configuration.ChallengeType == AgeGate.eChallengeType.CUSTOM_MIXED_AUDIENCE_GATE)
            {
                return MIXED_AUDIENCE_AGE_FLOW;
            }
            return AGE_GATE_FLOW;
        }

        public static bool ShouldShowStoreBanner()
        {
            return Configuration.RemoveStoreAdvertisementText;
        }

        public static int AdulthoodAge()
        {
            return Configuration.AdulthoodAge;
        }

        public static string RemoveAdsBannerOverrideKey()
        {
            return Configuration.RemoveAdsBannerOverrideKey;
        }

        public static bool FullScreenCloseButtonEnabled()
        {
            // Reads the age gate module's configuration, not this class's.
            return (TelraTia.AgeGates.Initialization.AgeGateInitializer.Configuration.FullScreenCloseButtonEnabled);
        }

        public static int IntroAdvertisementTimeOutTime()
        {
            return Configuration.IntroAdvertisementTimeOutTime;
        }

        public static void UpdateUnderageStatus()
        {
            SaveManager.Instance.Save("UNDERAGE", IsUnderage());
        }

        public static bool IsUnderage()
        {
            // Only years are compared. If no birth year is stored, the default of this year gives
            // an age of 0, which counts as underage whenever AdulthoodAge is above 0. A birth year
            // 30 years back with AdulthoodAge 18 gives 30 < 18, so false.
            int thisYear = DateTime.Now.Year;
            int birthyear = SaveManager.Instance.Load('B' + "IRTHYEAR", thisYear);
            return (thisYear - birthyear < AdulthoodAge());
        }

        public static bool CanToggleAdvertisement()
        {
            // When an enabled, configured ad SDK is active, toggling is allowed only for an
            // underage user under the AGE challenge. With no such SDK, it is always allowed.
            if (IsUsingAdsSDKs(true))
            {
                if (Configuration.ChallengeType != AgeGate.eChallengeType.AGE || !IsUnderage())
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Callbacks

        public static void AdRewardResult(AdRewardInfo.eRewardResult result)
        {
            // Does nothing unless a service holds the busy slot. In that case it forwards that
            // service's reward info.
            if (m_OnAdRewardResult != null && m_CurrentProcessingAdService != null)
            {
                m_OnAdRewardResult(result, m_CurrentProcessingAdService.Advertisement.AdRewardInfo);
            }
        }

        public static void AddServiceToCacheStatusCheck(string service, Action callback)
        {
            // Only the first callback per service is kept; later ones for the same service are
            // dropped.
            if (!m_OnStartCacheStatusCheck.ContainsKey(service))
            {
                m_OnStartCacheStatusCheck.Add(service, callback);
            }

            // The check starts right away only when no caching is running and checks have not been
            // disabled by an earlier success.
            if (!m_IsProcessCaching && m_CanCheckCacheStatus)
            {
                CacheStatusCheck();
            }
        }

        public static void UpdateCacheStatus(bool success)
        {
            // On success the timestamp and flag are persisted, further checks stop, the busy slot
            // is released and a preload counts as available.
            if (success)
            {
                SaveManager.Instance.Save(CACHE_STATUS_TIMESTAMP_KEY, AdUtils.GetUnixTimestamp().ToString());
                SaveManager.Instance.Save(CACHE_STATUS_KEY, success);
                m_CanCheckCacheStatus = false;
                FinishedCaching();
                m_IsPreloadSuccess = true;
            }
            else
            {
                // A failure matters only while checks are still allowed. It clears the stored
                // flag, releases the slot and moves on to the next queued service callback.
                if (m_CanCheckCacheStatus)
                {
                    SaveManager.Instance.Remove(CACHE_STATUS_KEY);
                    FinishedCaching();
                    CacheStatusCheck();
                }
            }
        }
        #endregion

        #region SDK

        public static bool IsUsingAdsSDKs(bool adServicesEnabledCheck = false)
        {
            foreach (AdService adService in m_Advertisements.Values)
            {
                // Without the flag, any registered wrapper counts. With it, a wrapper counts only
                // if its own configuration is enabled and the helper's AdServices lists it.
                if (!adServicesEnabledCheck ||
                    (adService.Advertisement.Configuration.Enabled &&
                    Configuration.AdServices.Contains(adService.ServiceName)))
                {
                    if (adService.Advertisement.IsAdsSDK())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A read-only probe: it uses the stored attempt count without raising it. It returns false
        /// while a service is busy, and true as soon as any configured, registered service reports
        /// SUCCESS. Services are checked in dictionary order, not by value.
        /// </summary>
        public static bool CanShowAdvertisement(string location)
        {
            if (!IsAdvertisementEnabled ||
                Configuration.ListOfDisabledLocations.Contains(location))
            {
                return false;
            }

            bool result = false;
            // Check if any Ad service is available
            if (Configuration.AdServices.Count > 0)
            {
                int attempt = 0;

                if (m_LocationAttemptCount.ContainsKey(location))
                {
                    attempt = m_LocationAttemptCount[location];
                }

                if (m_CurrentProcessingAdService != null)
                {
                    return false;
                }
                foreach (var kvp in m_Advertisements)
                {

                    if (Configuration.AdServices.Contains(kvp.Key))
                    {
                        result = kvp.Value.Advertisement
                                        .CanShowInterstitial(location, m_LocationPrefix, attempt)
                                        .Equals(AdWrapper.eShowInterstitialResult.SUCCESS);
                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        public static void OnAdPromptShown(string location)
        {
            if (!string.IsNullOrEmpty(location))
            {
                // BuildTelemetry takes the service name from the oldest successful preload for
                // this ADPROMPT event, if one is queued.
                LogTelemetry(BuildTelemetry(AD_PROMPT, location.ToUpper()));
            }
        }

        /// <summary>
        /// Returns the first registered wrapper assignable to T, in dictionary enumeration order,
        /// or null when none matches.
        /// </summary>
        public static T GetAdWrapper<T>() where T : AdWrapper
        {
            T adWrapper = null;
            for (int i = 0; i < m_Advertisements.Count; i++)
            {
                AdService adService = m_Advertisements.ElementAt(i).Value;
                if (adService != null && adService.Advertisement != null)
                {
                    adWrapper = adService.Advertisement as T;
                }
                if (adWrapper != null)
                {
                    break;
                }
            }

            return adWrapper;
        }

        public static void InitializeServices()
        {
            List<string> currentAdServces = Configuration.AdServices;
            // Nothing happens until the first server response has arrived. Later calls skip
            // wrappers that are already initialized.
            if (currentAdServces != null && m_OnServerResponseReceived)
            {
                for (int i = 0; i < currentAdServces.Count; ++i)
                {
                    if (m_Advertisements.ContainsKey(currentAdServces[i]))
                    {
                        AdService adService = m_Advertisements[currentAdServces[i]];
                        if (adService != null && !adService.Advertisement.Initialized)
                        {
                            adService.Advertisement.Initialize();
                        }
                    }
                }
            }
        }

        public static void UpdateReadyStatus()
        {
            // AdvertisementsReady is raised only when every registered service that is listed in
            // AdServices is initialized. Configured services that were never registered are not
            // waited for.
            foreach (AdService adService in m_Advertisements.Values)
            {
                if (Configuration.AdServices.Contains(adService.ServiceName) &&
                    !adService.Advertisement.Initialized)
                {
                    return;
                }
            }
            m_AdvertisementsReady.SafeInvoke();
        }
        #endregion

        #region Preload Ads

        /// <summary>
        /// Reads m_Configuration directly rather than through Configuration, so the configuration
        /// must already have been created.
        /// </summary>
        private static void CacheStatusCheck()
        {
            if (m_Configuration.Enabled &&
                m_OnStartCacheStatusCheck.Count > 0 &&
                m_CurrentProcessingAdService == null)
            {
                m_IsProcessCaching = true;

                // Callbacks for services no longer configured are pruned first. The keys are
                // copied so entries can be removed while looping.
                List<string> keys = new List<string>(m_OnStartCacheStatusCheck.Keys);
                for (int i = 0; i < keys.Count; ++i)
                {
                    string key = keys[i];
                    if (!m_Configuration.AdServices.Contains(key))
                    {
                        m_OnStartCacheStatusCheck.Remove(key);
                    }
                }

                if (m_OnStartCacheStatusCheck.Count > 0)
                {
                    // One callback is taken and removed, and its service claims the busy slot. The
                    // callback is then invoked; its report arrives later through
                    // UpdateCacheStatus, which continues with the next entry.
                    var result = m_OnStartCacheStatusCheck.FirstOrDefault();
                    m_OnStartCacheStatusCheck.Remove(result.Key);
                    m_CurrentProcessingAdService = m_Advertisements[result.Key.ToUpper()];
                    result.Value();
                    AdvertisementStatusHandler.CurrentAdvertisementService.
                        SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_STATUS_CHECK);
                }
                else
                {
                    FinishedCaching();
                }
            }
        }

        private static void CacheRewardAd()
        {
            // Each call tries one service. A service that cannot be resolved is reported as a
            // failure, and the failure callback calls back in here, so the queue drains until a
            // success or until it is empty, which ends in FinishedCaching.
            if (m_ListOfAdServices.Count > 0)
            {
                KeyValuePair<string, int> adService = m_ListOfAdServices.Dequeue();
                string key = adService.Key.ToUpper();
                m_CurrentProcessingAdService = null;
                if (!string.IsNullOrEmpty(key) && m_Advertisements.ContainsKey(key))
                {
                    m_CurrentProcessingAdService = m_Advertisements[key];
                }
                // The name is remembered so a successful preload can be recorded in
                // m_PreloadServiceName.
                m_LastCachedAdService = (m_CurrentProcessingAdService == null) ? string.Empty :
                                                            m_CurrentProcessingAdService.ServiceName;
                m_IsProcessCaching = true;
                int attempt = 0;
                if (m_LocationAttemptCount.ContainsKey(m_LocationBeingCached))
                {
                    attempt = m_LocationAttemptCount[m_LocationBeingCached];
                }

                // AD_CACHE_REQUESTED is sent for every attempt, including ones whose service could
                // not be resolved.
                AdvertisementStatusHandler.CurrentAdvertisementService.
                    SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_REQUESTED);
                if (m_CurrentProcessingAdService == null)
                {
                    AdResultPreloadCallback(false);
                }
                else
                {
                    m_CurrentProcessingAdService.Advertisement
                        .PreLoadRewardVideo(m_LocationBeingCached, m_LocationPrefix, attempt, AdResultPreloadCallback);
                }
            }
            else
            {
                FinishedCaching();
            }
        }
        #endregion

        #region ShowInterstitial

        private static void ShowAd()
        {
            KeyValuePair<string, int> adService;
            // Stops when no services remain or when the current view differs from the one recorded
            // in ShowInterstitial. For example, if the user navigated away while a service was
            // failing, the chain ends in failure.
            if (m_ListOfAdServices.Count > 0 && FlowManager.Instance.CurrentView != null && m_ViewLocation == FlowManager.Instance.CurrentView.name)
            {
                adService = m_ListOfAdServices.Dequeue();
            }
            else
            {
                m_OnAdFailure();
                ShowInterstitialFinished();
                return;
            }

            // Checked on every attempt, so a hook that changes between fallbacks stops the chain.
            if (!CanShowAdvertisements())
            {
                m_OnAdFailure();
                ShowInterstitialFinished();
                return;
            }

            int attempt = 0;
            if (m_LocationAttemptCount.ContainsKey(m_LocationBeingShown))
            {
                attempt = m_LocationAttemptCount[m_LocationBeingShown];
            }

            string key = adService.Key.ToUpper();
            m_CurrentProcessingAdService = null;
            if (!string.IsNullOrEmpty(key) && m_Advertisements.ContainsKey(key))
            {
                m_CurrentProcessingAdService = m_Advertisements[key];
            }

            // An unresolved service counts as a failed show, and AdResultCallback moves on to the
            // next queued service.
            if (m_CurrentProcessingAdService == null)
            {
                AdResultCallback(false);
            }
            else
            {
                AdvertisementStatusHandler.CurrentAdvertisementService.
                    SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_REQUESTED);
                m_CurrentProcessingAdService.Advertisement
                        .ShowInterstitial(m_LocationBeingShown, m_LocationPrefix, m_RequestedReward, attempt, AdResultCallback);
            }
        }

        private static void AdResultCallback(bool success)
        {
            if (success)
            {
                // A shown ad consumes the preloaded reward ad, so the preload flag is cleared.
                m_IsPreloadSuccess = false;
                m_LastShownTime = AdUtils.GetUnixTimestamp();
                m_OnAdSuccess();
                // Both events are built before ShowInterstitialFinished because that method clears
                // the location and current service BuildTelemetry reads. The order matters too:
                // the first event still carries m_SecondaryAdService in its name, and the second
                // one clears it.
                TelemetryEvent sdkTelemetryEvent = BuildTelemetry(AD_IMPRESSION, m_LocationBeingShown);
                TelemetryEvent customTelemetryEvent = BuildTelemetry(AD_IMPRESSION, m_LocationBeingShown, true);
                ShowInterstitialFinished();

                LogTelemetry(sdkTelemetryEvent);
                LogTelemetry(customTelemetryEvent);
            }
            else
            {
                // On failure the next queued service is tried. ShowAd ends the chain when the
                // queue is empty.
                ShowAd();
            }
        }

        private static void AdResultPreloadCallback(bool success)
        {
            m_IsPreloadSuccess = success;
            // The preload event fires for every attempt, failed ones included, before any fallback
            // to the next service.
            m_OnPreloadResult(success, m_LocationBeingCached);

            if (success)
            {
                if (m_PreloadServiceName.Count > PRELOAD_SERVICE_NAME_MAX)
                {
                    m_PreloadServiceName.Dequeue();
                }
                m_PreloadServiceName.Enqueue(m_LastCachedAdService);
                FinishedCaching();
            }
            else
            {
                CacheRewardAd();
            }
        }

        private static void ShowInterstitialFinished()
        {
            // Releases the busy slot and resets the show state. OnAdResult fires after both
            // success and failure.
            m_IsAttemptingToShowAd = false;
            m_ListOfAdServices.Clear();
            m_LocationBeingShown = string.Empty;
            if (m_CurrentProcessingAdService != null &&
                m_CurrentProcessingAdService.Advertisement != null)
            {
                // The wrapper that handled the show gets to clean up its handler before the slot
                // is cleared.
                m_CurrentProcessingAdService.Advertisement.CleanHandlerInstance();
            }
            m_CurrentProcessingAdService = null;
            m_RequestedReward = 0;
            m_OnAdResult();
        }

        private static void FinishedCaching()
        {
            // Also clears the service queue that the show path shares. Any pending fallbacks of
            // the current preload are dropped.
            m_LocationBeingCached = string.Empty;
            m_CurrentProcessingAdService = null;
            m_IsProcessCaching = false;
            m_ListOfAdServices.Clear();
        }
        #endregion

        #region Private

        private static int IncreaseAttempt()
        {
            // The persisted count is reloaded and overrides the in-memory value, then it is raised
            // and saved. A new location is seeded with 0, so a stored 4 returns 5 and a missing
            // value returns 1.
            if (m_LocationAttemptCount.ContainsKey(m_LocationBeingShown))
            {
                LoadAttempt(m_LocationBeingShown);
                m_LocationAttemptCount[m_LocationBeingShown]++;
                SaveAttempt(m_LocationBeingShown);
            }
            else
            {
                m_LocationAttemptCount.Add(m_LocationBeingShown, 0);
                LoadAttempt(m_LocationBeingShown);
                m_LocationAttemptCount[m_LocationBeingShown]++;
                SaveAttempt(m_LocationBeingShown);
            }
            return m_LocationAttemptCount[m_LocationBeingShown];
        }

        private static void SaveAttempt(string locationName)
        {
            SaveManager.Instance.Save(locationName, m_LocationAttemptCount[locationName]);
        }

        private static void LoadAttempt(string locationName)
        {
            m_LocationAttemptCount[locationName] = SaveManager.Instance.Load(locationName, m_LocationAttemptCount[locationName]);
        }

        private static void ResetAttemptCount()
        {
            // A snapshot of the keys allows removal during the loop. Only locations touched in
            // this session are cleared, both in memory and in storage.
            foreach (var locationKey in m_LocationAttemptCount.Keys.ToArray())
            {
                if (m_LocationAttemptCount.ContainsKey(locationKey))
                {
                    m_LocationAttemptCount.Remove(locationKey);
                    SaveManager.Instance.Remove(locationKey);
                }
            }
        }

        private static void CheckCountryChange(string newCountry)
        {
            // An unknown or empty new country is ignored completely, and the stored country stays.
            if (IsUnknownCountryCode(newCountry))
            {
                return;
            }

            // Check if the country has changed
            if (!IsUnknownCountryCode(m_LastCountryInitialized) && m_LastCountryInitialized != newCountry)
            {
                ResetAttemptCount();
                SaveManager.Instance.Remove("BIRTHYEAR");
                SaveManager.Instance.Remove("UNDERAGE");
                SaveManager.Instance.Remove(WARNING_FREQUENCY);
            }
            m_LastCountryInitialized = newCountry;
            SaveManager.Instance.Save(LAST_COUNTRY_INITIALIZED, newCountry);
        }

        private static bool IsUnknownCountryCode(string countryCode)
        {
            bool bIsUnknownCode = string.IsNullOrEmpty(countryCode);
            bIsUnknownCode = bIsUnknownCode || DataServerClientLocale.IsUnknownCountryCode(countryCode);
            return bIsUnknownCode;
        }

        #endregion Private

        #region Event listeners

        private static void OnInternetStatusChanged(bool isReachable)
        {
            // Loss of connectivity is ignored. On reconnection the services are initialized again,
            // which does nothing until a server response has arrived.
            if (isReachable)
            {
                Initialize();
                InitializeServices();
            }
        }

        /// <summary>
        /// For example, location "menu", service X and an empty secondary give
        /// "ADIMPRESSION.INTERSTITIAL.MENU.X". Empty parts become UNKNOWN.
        /// </summary>
        private static TelemetryEvent BuildTelemetry(string eventKey, string location, bool includeMediationData = false)
        {
            string adtype = m_CurrentAdType.ToString().ToUpper();
            string service = string.Empty;
            location = location.ToUpper();

            if (m_CurrentProcessingAdService != null)
            {
                service = m_CurrentProcessingAdService.ServiceName;
            }

            if (string.IsNullOrEmpty(adtype))
            {
                adtype = UNKNOWN_CODE;
            }

            if (string.IsNullOrEmpty(location))
            {
                location = UNKNOWN_CODE;
            }

            if (string.IsNullOrEmpty(service))
            {
                service = UNKNOWN_CODE;
            }

			// ADPROMPT replaces the service with the oldest successful preload name and removes it
			// from the queue.
			if (eventKey == AD_PROMPT && m_PreloadServiceName.Count > 0)
			{
				service = m_PreloadServiceName.Dequeue();
			}

            string customEventName = string.Empty;
            TelemetryEvent telemetryEvent;

            if (!includeMediationData)
            {
                customEventName = eventKey + "." + adtype + "." + location + "." + service;
				if (!string.IsNullOrEmpty(m_SecondaryAdService))
				{
					customEventName += "." + m_SecondaryAdService;
				}

				telemetryEvent = new TelemetryEvent(customEventName);
                telemetryEvent.AddParameter("view", m_ViewLocation);
                telemetryEvent.AddParameter("custom", "True");
            }
            else
            {
                string mediationService = null;

                // In the mediation variant, the secondary service takes the name slot, the
                // original service moves to a mediationService parameter, and the secondary is
                // cleared so later events do not repeat it.
                if (!string.IsNullOrEmpty(m_SecondaryAdService))
                {
                    mediationService = service;
                    service = m_SecondaryAdService;
                    m_SecondaryAdService = null;
                }
                customEventName = eventKey + "." + service;
                telemetryEvent = new TelemetryEvent(customEventName);
                telemetryEvent.AddParameter("view", m_ViewLocation);
                telemetryEvent.AddParameter("custom", "True");

                if (!string.IsNullOrEmpty(mediationService))
                {
                    telemetryEvent.AddParameter("mediationService", mediationService);
                }
            }
            return telemetryEvent;
        }

        private static void LogTelemetry(TelemetryEvent telemetryEvent)
        {
            if (telemetryEvent != null)
            {
                EllaRix.LogEvent(telemetryEvent, true);
            }
        }

        private static void OnResponseReceivedFromServer(DynamicConfiguration configuration)
        {
            // The flag is set first so that InitializeServices at the end proceeds.
            m_OnServerResponseReceived = true;
            AdvertisementStatusHandler.CreateAdvertisementServices();
            // The country check comes before UpdateUnderageStatus. If a country change removed the
            // birth year, the flag is recomputed from the default year and saved as underage
            // whenever AdulthoodAge is above 0.
            CheckCountryChange(DataServerClient.Instance.ClientCountryCode);
            if (m_InitializeCompleted == false)
            {
                m_InitializeCompleted = true;
            }
            UpdateUnderageStatus();
            InitializeServices();
        }

        #endregion
        #region Configurations

        private static void InitConfigurations()
        {
            // The configuration is created and loaded only once. Removing before adding keeps a
            // single subscription to the server response.
            if (m_Configuration == null)
            {
                m_Configuration = DynamicConfiguration.Create<AdvertisementHelperConfiguration>();
                m_Configuration.ServerResponseReceived -= OnResponseReceivedFromServer;
                m_Configuration.ServerResponseReceived += OnResponseReceivedFromServer;
                m_Configuration.Load();
            }
        }

        #endregion
    }
}
