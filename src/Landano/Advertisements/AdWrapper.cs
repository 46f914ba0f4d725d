/*
 * Base class for one advertising service. It decides whether an ad may be shown at a named
 * location and passes the surviving ad entries to subclass hooks, which preload or display them.
 * RegisterService creates the instance, derives its save keys from the module key and loads its
 * configuration. The server response then lets Initialize run and hook into internet changes.
 * CanShowInterstitial combines ServiceRules, which sets a bit for every failing service-wide
 * check, with LocationRules, which narrows the location's entries one filter at a time and stops
 * at the first filter that empties the list. Per-location display times stamped by HandleAd feed
 * TimerCheck on later calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements.Configurations;
using Landano.Advertisements.Services;
using Landano.Advertisements.Utilities;

namespace Landano.Advertisements
{
    public class AdWrapper
    {

        #region CONST_FIELDS

        /// <summary>
        /// Converts a difference in seconds to hours for the cache-check interval, e.g. 7200
        /// seconds gives 2.
        /// </summary>
        private const double SECONDS_IN_A_HOUR = 3600;
        /// <summary>
        /// Stands in for an empty Id in UpdateAdCacheStatus, so every reward entry without an Id
        /// shares one dictionary slot and the last such entry wins.
        /// </summary>
        private const string DEFAULT_PLACEMENT_ID = "default_id";

        #endregion

        #region EXPOSED_VARIABLES
        /// <summary>
        /// These save keys stay empty until OnWrapperLoaded builds them from m_ModuleKey, e.g.
        /// "AdWrapper_FirstLaunch" with the default key.
        /// </summary>
        protected string FIRST_LAUNCH_KEY = string.Empty;
        protected string PROMO_POPUP_KEY = string.Empty;
        /// <summary>
        /// RegisterService overwrites this before OnWrapperLoaded runs. It is also matched against
        /// ConditionalRule.ServicesToCheck and used as the name for the cache-check registration.
        /// </summary>
        protected string m_ModuleKey = "AdWrapper";

        protected AdWrapperConfiguration m_Configuration;
        protected double m_LastInterstitialTime = 0.0;
        protected bool m_IsInitialized;
        protected bool m_IsAdFeaturesIntialized;
        /// <summary>
        /// Only OnResponseReceivedFromServer sets this, and Initialize does nothing until it is
        /// true.
        /// </summary>
        protected bool m_IsUpdatedFromServer = false;

        /// <summary>
        /// Maps a location name to the Unix timestamp of the last HandleAd call for it; TimerCheck
        /// reads it to enforce per-location cooldowns.
        /// </summary>
        protected Dictionary<string, double> m_LocationTimer = new Dictionary<string, double>();

        /// <summary>
        /// OnWrapperLoaded replaces this with the saved value, which defaults to true only when
        /// nothing has been saved under the key yet.
        /// </summary>
        protected bool m_IsFirstLaunch = true;

        /// <summary>
        /// Created on the first successful ShowInterstitial and reused afterwards; only Amount is
        /// set here.
        /// </summary>
        AdRewardInfo m_RewardInfo;

        #endregion

        #region ENUM

        /// <summary>
        /// Bits are OR-ed together, so one result can report several failures, and SUCCESS (zero)
        /// means no bit is set. Service-wide bits can combine freely, while LocationRules adds at
        /// most one location bit.
        /// </summary>
        [Flags]
        public enum eShowInterstitialResult
        {
            SUCCESS = 0,
            ADVERTISEMENT_DISABLED = 1 << 0,
            INTERNET_UNREACHABLE = 1 << 1,
            FIRST_LAUNCH_CHECK_FAILED = 1 << 2,
            SHOW_BEFORE_FREE_LOOP_FAILED = 1 << 3,
            NO_ADS_IN_LOCATION_ENABLED = 1 << 4,
            LOCATION_PREFIX_UNDEFINED = 1 << 5,
            PROMO_TOGGLE_DISABLED = 1 << 6,
            GLOBAL_TIMER_FAILED = 1 << 7,
            FREQUENCY_CHECK_FAILED = 1 << 8,
            AD_TIMER_FAILED = 1 << 9,
            REQUIRED_KEY_CHECK_FAILED = 1 << 10,
            CONDITIONAL_LOCATION_SHOWN = 1 << 11,
            AD_SERVICE_TIMER_FAILED = 1 << 12
        };

        #endregion

        #region PROPERTIES

        public AdWrapperConfiguration Configuration { get { return m_Configuration; } }

        public AdRewardInfo AdRewardInfo { get { return m_RewardInfo; } }

        #endregion

        #region PUBLIC_METHODS

        public bool Initialized { get { return m_IsInitialized; } }

        /// <summary>
        /// Returns false both when no wrapper of type T is registered and when the registered one
        /// has not initialized.
        /// </summary>
        public static bool IsInitialized<T>() where T : AdWrapper
        {
            var wrapper = (AdWrapper)AdvertisementHelper.GetAdWrapper<T>();
            bool isInit = false;
            if (wrapper != null)
                isInit = wrapper.m_IsInitialized;

            return isInit;
        }

        /// <summary>
        /// Runs once, and only after the configuration's server response has arrived. The internet
        /// callback lets CreateConfiguration try again when connectivity returns.
        /// </summary>
        public virtual void Initialize()
        {
            if (m_IsInitialized || !m_IsUpdatedFromServer)
                return;

            RenmeRio.Instance.RegisterCallback(OnInternetStatusChanged);

            m_IsInitialized = true;
        }

        /// <summary>
        /// The disabled and internet checks repeat parts of ServiceRules so the callback gets false
        /// before any filtering. After that, the full CanShowInterstitial result decides.
        /// </summary>
        public void PreLoadRewardVideo(string location, string locationPrefix, int frequency = 0, Action<bool> callback = null)
        {
            // If Ads are disabled, no ad preloading should take place
            if (!m_Configuration.Enabled)
            {
                callback?.SafeInvoke(false);
                return;
            }

            // If there is no internet to preload an ad, there is no point attempting to preload an ad
            if (!RenmeRio.Instance.IsInternetReachable)
            {
                callback?.SafeInvoke(false);
                return;
            }

            var adEntry = new List<AdConfig.AdEntry>();
            // The out list starts as the location's enabled entries and comes back narrowed by
            // every LocationRules filter that was reached.
            var result = CanShowInterstitial(location, locationPrefix, out adEntry, frequency);

            // If we CanShowInterstitial fails, there is no need to preload unshowable ads
            if (result != eShowInterstitialResult.SUCCESS)
            {
                callback?.SafeInvoke(false);
                return;
            }

            // OrderBy is ascending, so entries with lower Priority values are tried first.
            var sortedAds = adEntry.OrderBy(ad => ad.Priority);

            // Only true returns early. A null result (no reward entries) and a false result (none
            // loaded) both fall through to preloading.
            var check = CheckAdLoadStatus(sortedAds);

            // If the requested ad is already loaded, preloading can return as we are ready to go
            if (check == true)
            {
                callback?.SafeInvoke(true);
                return;
            }

            // The base implementation is empty, so the callback is invoked here only if a subclass
            // override does so.
            HandlePreLoadRewardVideos(sortedAds, callback);
        }


        /// <summary>
        /// Runs the same checks as preloading and collects a text line for each failing flag. On
        /// SUCCESS it records the reward amount, then passes the priority-sorted entries to
        /// HandleAd.
        /// </summary>
        public virtual void ShowInterstitial(string location, string locationPrefix, float reward = 0, int frequency = 0, Action<bool> callback = null)
        {
            var adEntry = new List<AdConfig.AdEntry>();
            var result = CanShowInterstitial(location, locationPrefix, out adEntry, frequency);

            var resultMsg = m_ModuleKey + " : ";

            // Each set flag appends its own line, so several lines appear when more than one rule
            // fails.
            if ((result & eShowInterstitialResult.ADVERTISEMENT_DISABLED) != 0)
                resultMsg += "\nDisabled";

            if ((result & eShowInterstitialResult.INTERNET_UNREACHABLE) != 0)
                resultMsg += "\nInternet not Reachable";

            if ((result & eShowInterstitialResult.FIRST_LAUNCH_CHECK_FAILED) != 0)
            {
                resultMsg +=
                    "\nLocation " + location + " failed not first launch";
            }

            if ((result & eShowInterstitialResult.SHOW_BEFORE_FREE_LOOP_FAILED) != 0)
            {
                resultMsg +=
                    "\nLocation " + location + " failed free loop not completed";
            }

            if ((result & eShowInterstitialResult.NO_ADS_IN_LOCATION_ENABLED) != 0)
            {
                resultMsg +=
                    "\nLocation " + location + " does not have any Ads Enabled";
            }

            if ((result & eShowInterstitialResult.LOCATION_PREFIX_UNDEFINED) != 0)
            {
                resultMsg += "\nLocation " + location + " exists but does not have the Location Prefix " + locationPrefix + " defined";
            }


            if ((result & eShowInterstitialResult.PROMO_TOGGLE_DISABLED) != 0)
                resultMsg += "\nLocation " + location + " exists but Advertisements are disabled by PROMO_TOGGLE and Location is not Whitelisted (add isWhitelisted = true to location config see: AdConfig)";

            if ((result & eShowInterstitialResult.GLOBAL_TIMER_FAILED) != 0)
                resultMsg +=
                    "\nLocation " + location + " failed Global Timer Check (LastInterstitialTime time is < InterstitialsTimeInterval.";

            if ((result & eShowInterstitialResult.FREQUENCY_CHECK_FAILED) != 0)
            {
                resultMsg +=
                    "\nLocation " + location + " failed Frequency check";
            }

            if ((result & eShowInterstitialResult.AD_SERVICE_TIMER_FAILED) != 0)
            {
                resultMsg +=
                    "\nLocation " + location + " failed Ad Service Timer Check";
            }

            if ((result & eShowInterstitialResult.AD_TIMER_FAILED) != 0)
                resultMsg +=
                    "\nLocation " + location + " failed Ad Timer Check (TIMED_LOCATIONS contains Locations, time is < SecondsBetweenInterstitial.";

            if ((result & eShowInterstitialResult.REQUIRED_KEY_CHECK_FAILED) != 0)
                resultMsg +=
                    "\nLocation " + location + " failed Required Keys check.";

            if (result == eShowInterstitialResult.SUCCESS)
            {
                var sortedAds = adEntry.OrderBy(ad => ad.Priority);

                if (m_RewardInfo == null)
                    m_RewardInfo = new AdRewardInfo();

                m_RewardInfo.Amount = reward;

                // Unlike preloading, only an explicit false stops here. When no reward entry is
                // among the candidates the result is null and HandleAd still runs, so
                // interstitial-only entries skip the load check.
                var check = CheckAdLoadStatus(sortedAds);

                if (check == false)
                {
                    callback?.SafeInvoke(false);
                    return;
                }

                HandleAd(sortedAds, callback);
            }
            else
                callback?.SafeInvoke(false);
        }

        /// <summary>
        /// The base version reports every reward ad as not loaded; subclasses answer for their own
        /// SDK, and CheckAdLoadStatus depends on this answer.
        /// </summary>
        public virtual bool IsRewardAdLoaded(string adUnit)
        {
            return false;
        }

		/// <summary>
		/// Convenience overload for callers that need only the flags, not the filtered entries.
		/// </summary>
		public virtual AdWrapper.eShowInterstitialResult CanShowInterstitial(string location, string locationPrefix, int frequency = 0)
		{
			List<AdConfig.AdEntry> adEntry = new List<AdConfig.AdEntry>();
			return this.CanShowInterstitial(location, locationPrefix, out adEntry, frequency);
		}

		public virtual AdWrapper.eShowInterstitialResult CanShowInterstitial(string location, string locationPrefix, out List<AdConfig.AdEntry> ListOfAds, int frequency = 0)
		{
			// Starts from every enabled entry whose Location equals the name exactly; several
			// entries may share one location.
			ListOfAds = (from ad in m_Configuration.Locations
						 where ad.Location == location && ad.Enabled == true
						 select ad).ToList<AdConfig.AdEntry>();

			AdWrapper.eShowInterstitialResult showResult = AdWrapper.eShowInterstitialResult.SUCCESS;

			// Service rules run first, and their bits are kept even when location rules also fail.
			showResult = ServiceRules(showResult);

			showResult = LocationRules(showResult, location, locationPrefix, ref ListOfAds, frequency);

			return showResult;
		}
		#endregion

		#region PROTECTED_METHODS

		/// <summary>
		/// Creates the handler GameObject lazily, named after T, and returns the cached component
		/// on every later call whatever T is. CleanHandlerInstance clears the cache so the next
		/// call builds a new one.
		/// </summary>
		protected AdHandler GetHandlerInstance<T>() where T : AdHandler
		{
			bool isHandlerMissing = m_CurrentAdHandler == null;
			if (isHandlerMissing)
			{
				GameObject gameObject = new GameObject(typeof(T).Name);
				m_CurrentAdHandler = gameObject.AddComponent<T>();
			}
			return m_CurrentAdHandler;
		}

		/// <summary>
		/// Does work only while no configuration exists, so a null result from
		/// GetWrapperConfiguration leaves a later call, such as one from the internet callback,
		/// free to try again. Unsubscribing first keeps the handler from being attached twice. Load
		/// is called only after subscribing.
		/// </summary>
		protected virtual void CreateConfiguration()
		{
			bool isConfigurationMissing = m_Configuration == null;
			if (isConfigurationMissing)
			{
				m_Configuration = (this.GetWrapperConfiguration() as AdWrapperConfiguration);
				bool isConfigurationCreated = m_Configuration != null;
				if (isConfigurationCreated)
				{
					m_Configuration.ServerResponseReceived -= OnResponseReceivedFromServer;
					m_Configuration.ServerResponseReceived += OnResponseReceivedFromServer;
					m_Configuration.Load();
				}
			}
		}

		/// <summary>
		/// Subclasses supply their configuration; the base returns null, which makes
		/// CreateConfiguration do nothing.
		/// </summary>
		protected virtual TelraTia.Configurations.DynamicConfiguration GetWrapperConfiguration()
		{
			return null;
		}

		/// <summary>
		/// The base version only reports a not-cached status while ad features are uninitialized;
		/// subclasses override it to check the given entries.
		/// </summary>
		protected virtual void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
		{
			bool isNotInitialized = !m_IsAdFeaturesIntialized;
			if (isNotInitialized)
			{
				AdvertisementHelper.UpdateCacheStatus(false);
			}
		}

		protected virtual void HandlePreLoadRewardVideos(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
		{
		}

		/// <summary>
		/// The base version stamps the current time for each entry whose location is not in
		/// IgnoreTimeLocations, which starts that location's cooldown for TimerCheck. Entries that
		/// share a location overwrite the same stamp.
		/// </summary>
		protected virtual void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
		{
			foreach (AdConfig.AdEntry adEntry in sortedAds)
			{
				bool isTimedLocation = !m_Configuration.IgnoreTimeLocations.Contains(adEntry.Location);
				if (isTimedLocation)
				{
					bool hasTimer = m_LocationTimer.ContainsKey(adEntry.Location);
					if (hasTimer)
					{
						m_LocationTimer[adEntry.Location] = AdUtils.GetUnixTimestamp();
					}
					else
					{
						m_LocationTimer.Add(adEntry.Location, AdUtils.GetUnixTimestamp());
					}
				}
			}
		}

		/// <summary>
		/// An entry passes when the ignore list is null, its location is ignored, or its location
		/// has never been stamped. Otherwise it needs SecondsBetweenInterstitials elapsed: stamped
		/// 40 s ago, it passes with 30 required and fails with 60.
		/// </summary>
		protected virtual bool TimerCheck(AdConfig.AdEntry ad)
		{
			bool isTimed = m_Configuration.IgnoreTimeLocations != null && !m_Configuration.IgnoreTimeLocations.Contains(ad.Location) && m_LocationTimer.ContainsKey(ad.Location);
			return !isTimed || AdUtils.GetSecondsSinceDisplayed(m_LocationTimer[ad.Location]) >= ad.SecondsBetweenInterstitials;
		}

		/// <summary>
		/// Returns one of three values: null when no entry is a reward ad, true as soon as one
		/// reward entry in priority order is loaded, and false when reward entries exist but none
		/// is loaded. Non-reward entries never change the value.
		/// </summary>
		protected bool? CheckAdLoadStatus(IOrderedEnumerable<AdConfig.AdEntry> sortedAds)
		{
			bool? loadStatus = null;
			foreach (AdConfig.AdEntry adEntry in sortedAds)
			{
				bool isReward = adEntry.AdType() == AdConfig.AdType.Reward;
				if (isReward)
				{
					loadStatus = new bool?(false);
					bool isLoaded = IsRewardAdLoaded(adEntry.Id);
					if (isLoaded)
					{
						loadStatus = new bool?(true);
						break;
					}
				}
			}
			return loadStatus;
		}

		/// <summary>
		/// An attempt passes when its count is a multiple of the user's frequency: with frequency
		/// 3, attempts 3 and 6 pass and 4 fails. A frequency of zero always fails, and the default
		/// attempt 0 passes for any nonzero frequency.
		/// </summary>
		protected virtual bool FrequencyCheck(AdConfig.AdEntry ad, int attemptFrequency, string location)
		{
			bool isPaid = AdvertisementHelper.IsPaidUser();
			int adFrequency;
			if (isPaid)
			{
				adFrequency = ad.PaidFrequency;
			}
			else
			{
				adFrequency = ad.UnpaidFrequency;
			}
			bool isFrequencyMatched = adFrequency != 0 && attemptFrequency % adFrequency == 0;
			return isFrequencyMatched;
		}

		#endregion

		#region PRIVATE_METHODS

		/// <summary>
		/// Each reachable notification tries to create the configuration; CreateConfiguration
		/// returns at once if one already exists.
		/// </summary>
		private void OnInternetStatusChanged(bool isReachable)
        {
            if (isReachable)
            {
                CreateConfiguration();
            }
        }

        /// <summary>
        /// SetInitComplete registers this with AdvertisementHelper as this service's cache check.
        /// </summary>
        private void UpdateAdCacheStatus()
        {
            // If we are not checking per session Hourly Intervals need to be checked
            if (!AdvertisementHelper.Configuration.CheckCacheStatusEverySession)
            {
                // Hours since the last cache check, e.g. 5400 seconds gives 1.5.
                var amount = (AdUtils.GetUnixTimestamp() - AdvertisementHelper.LastCacheStatusCheck) / SECONDS_IN_A_HOUR;
                // Reports not cached and skips the check while fewer hours than the interval have
                // passed, and also whenever the interval is zero or negative.
                if (amount < AdvertisementHelper.Configuration.HourlyIntervalToCheckCacheStatus || AdvertisementHelper.Configuration.HourlyIntervalToCheckCacheStatus <= 0)
                {
                    AdvertisementHelper.UpdateCacheStatus(false);
                    return;
                }
            }

            // Keyed by placement Id, so each reward placement is checked once even when several
            // locations use it.
            var adsToCheck = new Dictionary<string, AdConfig.AdEntry>();
            for (int i = 0; i < m_Configuration.Locations.Length; i++)
            {
                if (m_Configuration.Locations[i].AdType() != AdConfig.AdType.Reward)
                    continue;

                var key = m_Configuration.Locations[i].Id;

                if (string.IsNullOrEmpty(key))
                    key = DEFAULT_PLACEMENT_ID;

                adsToCheck[key] = m_Configuration.Locations[i];
            }

            // Kick off the cache status operation to get the most recent cached status.
            // This Cache Status Update will return when the update has been completed
            StartCacheStatusCheck(adsToCheck.Values.ToList().OrderBy(ad => ad.Location), AdvertisementHelper.UpdateCacheStatus);
        }

        /// <summary>
        /// Needs m_ModuleKey to be set first, which RegisterService does. Because false is saved
        /// right after loading, only the first session in which this runs sees a first launch.
        /// </summary>
        protected virtual void OnWrapperLoaded()
        {
            FIRST_LAUNCH_KEY = m_ModuleKey + "_FirstLaunch";
            PROMO_POPUP_KEY = m_ModuleKey + "_PromoPopup";

            m_IsFirstLaunch = SaveManager.Instance.Load(FIRST_LAUNCH_KEY, true);
            SaveManager.Instance.Save(FIRST_LAUNCH_KEY, false);
        }

        /// <summary>
        /// Every service-wide check runs, and each failure adds its own bit. The global timer
        /// compares the last ad shown through the helper against the helper's interval. The service
        /// timer compares the current service's last show against this wrapper's
        /// InterstitialsTimeInterval.
        /// </summary>
        protected virtual eShowInterstitialResult ServiceRules(eShowInterstitialResult previousResult)
        {
            if (!m_Configuration.Enabled)
                previousResult |= eShowInterstitialResult.ADVERTISEMENT_DISABLED;

            if (!RenmeRio.Instance.IsInternetReachable)
                previousResult |= eShowInterstitialResult.INTERNET_UNREACHABLE;

            if (m_IsFirstLaunch && !m_Configuration.InterstitialsFirstRun)
            {
                previousResult |= eShowInterstitialResult.FIRST_LAUNCH_CHECK_FAILED;
            }

            if (!m_Configuration.ShowAdsBeforeFreeLoop && !AdvertisementHelper.IsFreeLoopCompleted())
            {
                previousResult |= eShowInterstitialResult.SHOW_BEFORE_FREE_LOOP_FAILED;
            }

            if (AdUtils.GetSecondsSinceDisplayed(AdvertisementHelper.LastShownTime) < AdvertisementHelper.Configuration.SecondsBetweenInterstitials)
            {
                previousResult |= eShowInterstitialResult.GLOBAL_TIMER_FAILED;
            }

            if (AdUtils.GetSecondsSinceDisplayed(AdvertisementStatusHandler.CurrentAdvertisementService.ServiceInfo.LastShownTime) < m_Configuration.InterstitialsTimeInterval)
            {
                previousResult |= eShowInterstitialResult.AD_SERVICE_TIMER_FAILED;
            }

            return previousResult;
        }

		/// <summary>
		/// Narrows ListOfAds in a fixed order: prefix, promo toggle, conditional rules, frequency,
		/// timer, then required keys. The first step that leaves the list empty adds its bit and
		/// ends the method. The caller gets back only the entries that passed every step reached.
		/// </summary>
		protected virtual AdWrapper.eShowInterstitialResult LocationRules(AdWrapper.eShowInterstitialResult previousResult, string location, string locationPrefix, ref List<AdConfig.AdEntry> ListOfAds, int frequency = 0)
		{
			bool hasNoAds = ListOfAds.Count == 0;
			AdWrapper.eShowInterstitialResult result;
			if (hasNoAds)
			{
				previousResult |= AdWrapper.eShowInterstitialResult.NO_ADS_IN_LOCATION_ENABLED;
				result = previousResult;
			}
			else
			{
				// An empty argument skips this step. Otherwise entries with an empty prefix match
				// any prefix, and the rest must match exactly.
				bool hasPrefix = locationPrefix != string.Empty;
				if (hasPrefix)
				{
					ListOfAds = (from ad in ListOfAds
								 where ad.LocationPrefix == string.Empty || ad.LocationPrefix == locationPrefix
								 select ad).ToList<AdConfig.AdEntry>();
					bool hasNoPrefixedAds = ListOfAds.Count == 0;
					if (hasNoPrefixedAds)
					{
						previousResult |= AdWrapper.eShowInterstitialResult.LOCATION_PREFIX_UNDEFINED;
						return previousResult;
					}
				}
				// When the user has turned advertisements off, only whitelisted entries remain.
				bool areAdsDisabled = !TelraTia.Settings.Configurations.UserPreferences.AdvertisementsEnabled;
				if (areAdsDisabled)
				{
					ListOfAds = (from ad in ListOfAds
								 where ad.IsWhiteListed == true
								 select ad).ToList<AdConfig.AdEntry>();
					bool hasNoWhitelistedAds = ListOfAds.Count == 0;
					if (hasNoWhitelistedAds)
					{
						previousResult |= AdWrapper.eShowInterstitialResult.PROMO_TOGGLE_DISABLED;
						return previousResult;
					}
				}
				// A rule applies to this service when it names no services or names m_ModuleKey.
				// If an ad was shown at any of the rule's checked locations and the location now
				// being shown is in its skip list, only whitelisted entries remain.
				foreach (AdvertisementAdConfig.ConditionalRule conditionalRule in AdvertisementHelper.Configuration.ConditionalLocations)
				{
					bool appliesToService = conditionalRule.ServicesToCheck.Length == 0 || conditionalRule.ServicesToCheck.Contains(m_ModuleKey);
					if (appliesToService)
					{
						bool wasShownAtCondition = false;
						string[] locationsCheckedForCondition = conditionalRule.LocationsCheckedForCondition;
						for (int i = 0; i < locationsCheckedForCondition.Length; i++)
						{
							string condLocation = locationsCheckedForCondition[i];
							bool didShow = AdvertisementStatusHandler.DidShowAdAtLocation(condLocation, conditionalRule.ServicesToCheck);
							if (didShow)
							{
								wasShownAtCondition = true;
								break;
							}
						}
						bool shouldSkip = wasShownAtCondition && conditionalRule.SkipDisplayForTheseLocations.Contains(AdvertisementHelper.LocationBeingShown);
						if (shouldSkip)
						{
							ListOfAds = (from ad in ListOfAds
										 where ad.IsWhiteListed == true
										 select ad).ToList<AdConfig.AdEntry>();
							bool hasNoConditionalAds = ListOfAds.Count == 0;
							if (hasNoConditionalAds)
							{
								previousResult |= AdWrapper.eShowInterstitialResult.CONDITIONAL_LOCATION_SHOWN;
								return previousResult;
							}
						}
					}
				}
				ListOfAds = (from ad in ListOfAds
							 where FrequencyCheck(ad, frequency, location)
							 select ad).ToList<AdConfig.AdEntry>();
				bool hasNoFrequencyAds = ListOfAds.Count == 0;
				if (hasNoFrequencyAds)
				{
					previousResult |= AdWrapper.eShowInterstitialResult.FREQUENCY_CHECK_FAILED;
					result = previousResult;
				}
				else
				{
					// Keeps only entries whose per-location cooldown has passed.
					ListOfAds = (from ad in ListOfAds
								 where this.TimerCheck(ad)
								 select ad).ToList<AdConfig.AdEntry>();
					bool hasNoTimedAds = ListOfAds.Count == 0;
					if (hasNoTimedAds)
					{
						previousResult |= AdWrapper.eShowInterstitialResult.AD_TIMER_FAILED;
						result = previousResult;
					}
					else
					{
						// Drops entries whose required keys are not satisfied. The bit is added if
						// none remain, and the method returns at the same point either way.
						ListOfAds = (from ad in ListOfAds
									 where ad.CheckRequiredKeys()
									 select ad).ToList<AdConfig.AdEntry>();
						bool hasNoKeyedAds = ListOfAds.Count == 0;
						if (hasNoKeyedAds)
						{
							previousResult |= AdWrapper.eShowInterstitialResult.REQUIRED_KEY_CHECK_FAILED;
						}
						result = previousResult;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Marks the wrapper as ready for Initialize. If the helper is already initialized, it also
		/// asks the helper to initialize services again.
		/// </summary>
		protected virtual void OnResponseReceivedFromServer(TelraTia.Configurations.DynamicConfiguration configuration)
        {
            m_IsUpdatedFromServer = true;
            if (AdvertisementHelper.Initialized)
            {
                AdvertisementHelper.InitializeServices();
            }
        }

        /// <summary>
        /// Does nothing while the configuration is disabled; otherwise it updates the helper's
        /// ready status and registers UpdateAdCacheStatus under m_ModuleKey.
        /// </summary>
        protected void SetInitComplete()
        {
            if (m_Configuration.Enabled)
            {
                AdvertisementHelper.UpdateReadyStatus();
                AdvertisementHelper.AddServiceToCacheStatusCheck(m_ModuleKey, UpdateAdCacheStatus);
            }
        }

		/// <summary>
		/// The key must be set before OnWrapperLoaded builds the save keys, and the wrapper is
		/// registered with the helper before its configuration starts loading.
		/// </summary>
		protected static void RegisterService<T>(string moduleKey) where T : AdWrapper, new()
		{
			T wrapper = Activator.CreateInstance<T>();
			wrapper.m_ModuleKey = moduleKey;
			AdvertisementHelper.RegisterAdvertisement(wrapper, moduleKey);
			wrapper.OnWrapperLoaded();
			wrapper.CreateConfiguration();
		}

		public virtual bool IsAdsSDK()
		{
			return true;
		}

		/// <summary>
		/// Only forgets the cached handler, so the next GetHandlerInstance creates a new
		/// GameObject.
		/// </summary>
		public void CleanHandlerInstance()
		{
			m_CurrentAdHandler = null;
		}

		#endregion

		private AdHandler m_CurrentAdHandler;


    }
}
