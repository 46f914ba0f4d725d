/*
 * Reads the advertisement helper's global settings from the configuration identified to the base
 * class by the Key "AdvertisementHelper", and exposes them as read-only properties. Most fields
 * start from the private Defaults class; three keep their type's default value until a load.
 * LoadFromJsonFile reassigns each field from its JSON key, passing the matching Defaults value as
 * fallback. It also derives AdServices, an upper-cased list of the service names in
 * ListOfAdServices. Caching is switched off for this configuration.
 */
using System.Collections;
using System.Collections.Generic;

using TelraTia;
using TelraTia.AgeGates;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace Landano.Advertisements.Configurations
{
	/// <summary>
	/// An object representation of the JSON data stored in the AdvertisementHelper.cfg file
	/// </summary>
	public class AdvertisementHelperConfiguration : SwrveDynamicConfiguration
	{
		#region Private Members

		private const string CONFIG_FILENAME = "AdvertisementHelper";

		#region JSON Values

		private bool m_Enabled = Defaults.ENABLED;
		private int m_SecondsBetweenInterstitials = Defaults.SECONDS_BETWEEN_INTERSTITIALS;
		private bool m_AdvertisementWarningEnabled = Defaults.ADVERTISEMENT_WARNING_ENABLED;
		/// <summary>
		/// This field has no initializer, so it holds the enum's zero value, not
		/// Defaults.CHALLENGE_TYPE, until LoadFromJsonFile runs with a non-empty table.
		/// </summary>
		private AgeGate.eChallengeType m_ChallengeType;
		private bool m_ExitOnAdvertisementAgeGateFail = Defaults.EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL;
		private bool m_RemoveAdvertisementOnAgeGateFail = Defaults.REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL;
		private bool m_AdvertisementWarningShowOnce = Defaults.ADVERTISEMENT_WARNING_SHOW_ONCE;
		private int m_AdvertisementWarningFrequency = Defaults.ADVERTISEMENT_WARNING_FREQUENCY;
		/// <summary>
		/// The default service table is turned into a Dictionary whose values go through
		/// Convert.ToInt32. For example, {"DefaultService", 0} maps DefaultService to 0.
		/// </summary>
		private Dictionary<string, int> m_ListOfAdServices = Defaults.LIST_OF_AD_SERVICES.ToDictionary<string, int>(System.Convert.ToInt32);
		/// <summary>
		/// Stays empty until LoadFromJsonFile fills it from the service names.
		/// </summary>
		private List<string> m_AdServices = new List<string>();

		/// <summary>
		/// These fields start as the shared ArrayList and Hashtable objects from Defaults, so
		/// changes made through the properties would reach every instance still using those
		/// objects.
		/// </summary>
		private ArrayList m_ListOfDisabledLocations = Defaults.LIST_OF_DISABLED_LOCATIONS;
		private ArrayList m_ListOfEnabledTelemetryLocations = Defaults.LIST_OF_ENABLED_TELEMETRY_LOCATIONS;
		private Hashtable m_FilterActions = Defaults.FILTER_ACTIONS;
		/// <summary>
		/// Initialized with literals equal to the Defaults values.
		/// </summary>
		private bool m_RemoveStoreAdvertisementText = false;
		private bool m_CheckCacheStatusEverySession = false;
		private double m_HourlyIntervalToCheckCacheStatus = Defaults.HOURLY_INTERVAL_TO_CHECK_CACHE_STATUS;
		private int m_AdulthoodAge = Defaults.ADULTHOOD_AGE;
		private string m_RemoveAdsBannerOverrideKey = Defaults.REMOVE_ADS_BANNER_OVERRIDE_KEY;
		private int m_IntroAdvertisementTimeOutTime = Defaults.INTRO_ADVERTISEMENT_TIME_OUT_TIME;
		/// <summary>
		/// Null until a load; loading a non-empty table always leaves it non-null, falling back to
		/// the empty Defaults array.
		/// </summary>
		private AdvertisementAdConfig.ConditionalRule[] m_ConditionalLocations;
		/// <summary>
		/// This field has no initializer, so it holds the enum's zero value until a load sets it.
		/// </summary>
		private AdvertisementAdConfig.eWarningViewAction m_WarningViewAction;

		#endregion JSON Values

		#endregion Private Members

		#region Public Members

		#region JSON Values
		public bool Enabled { get { return m_Enabled; } }
		public int SecondsBetweenInterstitials { get { return m_SecondsBetweenInterstitials; } }
		public bool AdvertisementWarningEnabled { get { return m_AdvertisementWarningEnabled; } }
		public AgeGate.eChallengeType ChallengeType { get { return m_ChallengeType; } }
		public bool ExitOnAdvertisementAgeGateFail { get { return m_ExitOnAdvertisementAgeGateFail; } }
		public bool RemoveAdvertisementOnAgeGateFail { get { return m_RemoveAdvertisementOnAgeGateFail; } }
		public bool AdvertisementWarningShowOnce { get { return m_AdvertisementWarningShowOnce; } }
		public int AdvertisementWarningFrequency { get { return m_AdvertisementWarningFrequency; } }
		public Dictionary<string, int> ListOfAdServices { get { return m_ListOfAdServices; } }
		public List<string> AdServices { get { return m_AdServices; } }

		public ArrayList ListOfDisabledLocations { get { return m_ListOfDisabledLocations; } }
		public ArrayList ListOfEnabledTelemetryLocations { get { return m_ListOfEnabledTelemetryLocations; } }
		public Hashtable FilterActions { get { return m_FilterActions; } }
		public bool RemoveStoreAdvertisementText { get { return m_RemoveStoreAdvertisementText; } }
		public bool CheckCacheStatusEverySession { get { return m_CheckCacheStatusEverySession; } }
		public double HourlyIntervalToCheckCacheStatus { get { return m_HourlyIntervalToCheckCacheStatus; } }
		public int AdulthoodAge { get { return m_AdulthoodAge; } }
		public string RemoveAdsBannerOverrideKey { get { return m_RemoveAdsBannerOverrideKey; } }
		public int IntroAdvertisementTimeOutTime { get { return m_IntroAdvertisementTimeOutTime; } }
		public AdvertisementAdConfig.ConditionalRule[] ConditionalLocations { get { return m_ConditionalLocations; } }
		public AdvertisementAdConfig.eWarningViewAction WarningViewAction { get { return m_WarningViewAction; } }
		#endregion JSON Values

		#endregion Public Members

		protected override string Key { get { return CONFIG_FILENAME; } }

		protected override bool IsCacheEnabled { get { return false; } }

		/// <summary>
		/// Returns without change when the file is null or its Values table is null or empty.
		/// Otherwise the scalars are reassigned first. The service table is then read and
		/// AdServices derived from it. The lists, filter table and remaining scalars follow.
		/// Finally ConditionalLocations is built and WarningViewAction is read.
		/// </summary>
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				Hashtable jsonHashMap = jsonFile.Values;
				if (jsonHashMap != null && jsonHashMap.Count > 0)
				{
					m_Enabled = jsonHashMap.GetValue(Keys.ENABLED, Defaults.ENABLED);
					m_SecondsBetweenInterstitials = jsonHashMap.GetValue(Keys.SECONDS_BETWEEN_INTERSTITIALS, Defaults.SECONDS_BETWEEN_INTERSTITIALS);
					m_AdvertisementWarningEnabled = jsonHashMap.GetValue(Keys.ADVERTISEMENT_WARNING_ENABLED, Defaults.ADVERTISEMENT_WARNING_ENABLED);
					m_ChallengeType = jsonHashMap.GetValue(Keys.CHALLENGE_TYPE, Defaults.CHALLENGE_TYPE);
					m_ExitOnAdvertisementAgeGateFail = jsonHashMap.GetValue(Keys.EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL, Defaults.EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL);
					m_RemoveAdvertisementOnAgeGateFail = jsonHashMap.GetValue(Keys.REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL, Defaults.REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL);
					m_AdvertisementWarningShowOnce = jsonHashMap.GetValue(Keys.ADVERTISEMENT_WARNING_SHOW_ONCE, Defaults.ADVERTISEMENT_WARNING_SHOW_ONCE);
					m_AdvertisementWarningFrequency = jsonHashMap.GetValue(Keys.ADVERTISEMENT_WARNING_FREQUENCY, Defaults.ADVERTISEMENT_WARNING_FREQUENCY);
					// When the key is missing, the default table holding only DefaultService is
					// passed as fallback. The table's values are converted with Convert.ToInt32,
					// so a non-numeric value throws.
					m_ListOfAdServices = jsonHashMap.GetValue<Hashtable>(Keys.LIST_OF_AD_SERVICES, Defaults.LIST_OF_AD_SERVICES).ToDictionary<string, int>(System.Convert.ToInt32);
					// AddRange appends to the existing list, so a second load adds the service
					// names again alongside the earlier ones.
					m_AdServices.AddRange(m_ListOfAdServices.Keys);
					// ConvertAll returns a new list with every name upper-cased, e.g.
					// "DefaultService" becomes "DEFAULTSERVICE". Lookups against AdServices must
					// use upper-case names.
					m_AdServices = m_AdServices.ConvertAll(key => key.ToUpper());

					m_ListOfDisabledLocations = jsonHashMap.GetValue(Keys.LIST_OF_DISABLED_LOCATIONS, Defaults.LIST_OF_DISABLED_LOCATIONS);
					m_ListOfEnabledTelemetryLocations = jsonHashMap.GetValue(Keys.LIST_OF_ENABLED_TELEMETRY_LOCATIONS, Defaults.LIST_OF_ENABLED_TELEMETRY_LOCATIONS);
					m_FilterActions = jsonHashMap.GetValue(Keys.FILTER_ACTIONS, Defaults.FILTER_ACTIONS);
					m_RemoveStoreAdvertisementText = jsonHashMap.GetValue(Keys.REMOVE_STORE_ADVERTISEMENT_TEXT, Defaults.REMOVE_STORE_ADVERTISEMENT_TEXT);
					m_CheckCacheStatusEverySession = jsonHashMap.GetValue(Keys.CHECK_CACHE_STATUS_EVERY_SESSION, Defaults.CHECK_CACHE_STATUS_EVERY_SESSION);
					m_HourlyIntervalToCheckCacheStatus = jsonHashMap.GetValue(Keys.HOURLY_INTERVAL_TO_CHECK_CACHE_STATUS, Defaults.HOURLY_INTERVAL_TO_CHECK_CACHE_STATUS);
					m_AdulthoodAge = jsonHashMap.GetValue(Keys.ADULTHOOD_AGE, Defaults.ADULTHOOD_AGE);
					m_RemoveAdsBannerOverrideKey = jsonHashMap.GetValue(Keys.REMOVE_ADS_BANNER_OVERRIDE_KEY, Defaults.REMOVE_ADS_BANNER_OVERRIDE_KEY);
					m_IntroAdvertisementTimeOutTime = jsonHashMap.GetValue(Keys.INTRO_ADVERTISEMENT_TIME_OUT_TIME, Defaults.INTRO_ADVERTISEMENT_TIME_OUT_TIME);

					// Rules are built only when the key exists and holds a non-empty list. The
					// value is cast straight to ArrayList, so a value of another type throws. Each
					// entry is passed as a Hashtable, or as null for other types, to
					// ConditionalRule.FromHashtable.
					if (jsonHashMap.Contains(Keys.CONDITIONAL_LOCATIONS))
					{
						ArrayList arrayList = (ArrayList)jsonHashMap[Keys.CONDITIONAL_LOCATIONS];
						if (arrayList != null && arrayList.Count > 0)
						{
							m_ConditionalLocations = new AdvertisementAdConfig.ConditionalRule[arrayList.Count];
							for (int i = 0; i < arrayList.Count; i++)
							{
								m_ConditionalLocations[i] = AdvertisementAdConfig.ConditionalRule.FromHashtable(arrayList[i] as Hashtable);
							}
						}
					}
					// This fallback applies when the key is absent, null or empty and no earlier
					// load set any rules. In that case, rules from an earlier load are kept.
					if (m_ConditionalLocations == null)
					{
						m_ConditionalLocations = Defaults.CONDITIONAL_LOCATIONS;
					}

					// Read last; its Defaults fallback is eWarningViewAction.NONE.
					m_WarningViewAction = jsonHashMap.GetValue(Keys.WARNING_VIEW_ACTION, Defaults.WARNING_VIEW_ACTION);
				}
			}
		}

		/// <summary>
		/// Values used by the field initializers and passed as fallbacks in LoadFromJsonFile. The
		/// static collection members are shared objects rather than copies.
		/// </summary>
		private static class Defaults
		{
			public const bool ENABLED = false;
			public const int SECONDS_BETWEEN_INTERSTITIALS = 0;
			public const bool ADVERTISEMENT_WARNING_ENABLED = false;
			public const AgeGate.eChallengeType CHALLENGE_TYPE = AgeGate.eChallengeType.DEFAULT;
			public const bool EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL = false;
			public const bool REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL = false;
			public const bool ADVERTISEMENT_WARNING_SHOW_ONCE = false;
			public const int ADVERTISEMENT_WARNING_FREQUENCY = 1;
			public static Hashtable LIST_OF_AD_SERVICES = new Hashtable()
			{
				{ "DefaultService", 0 }
			};
			/// <summary>
			/// A config that omits the key gets these six location names.
			/// </summary>
			public static ArrayList LIST_OF_DISABLED_LOCATIONS = new ArrayList()
			{
				"Parent",
				"Generic_AllTabs",
				"Generic_Settings",
				"Generic_StoreBanner",
				"Generic_Store",
				"Generic_FAQ"
			};
			public static ArrayList LIST_OF_ENABLED_TELEMETRY_LOCATIONS = new ArrayList(0);
			public static Hashtable FILTER_ACTIONS = new Hashtable();
			public const bool REMOVE_STORE_ADVERTISEMENT_TEXT = false;
			public const bool IGNORE_EXTERNAL_REWARD_VIDEO_FAIL = false;
			public const bool CHECK_CACHE_STATUS_EVERY_SESSION = false;
			public const double HOURLY_INTERVAL_TO_CHECK_CACHE_STATUS = 0;
			public const int ADULTHOOD_AGE = 14;
			public const string REMOVE_ADS_BANNER_OVERRIDE_KEY = "";
			public const int INTRO_ADVERTISEMENT_TIME_OUT_TIME = 5;
			public static AdvertisementAdConfig.ConditionalRule[] CONDITIONAL_LOCATIONS = new AdvertisementAdConfig.ConditionalRule[0];
			public const AdvertisementAdConfig.eWarningViewAction WARNING_VIEW_ACTION = AdvertisementAdConfig.eWarningViewAction.NONE;
		}
		/// <summary>
		/// JSON property names read by LoadFromJsonFile. This class is private to this
		/// configuration and separate from the Keys class in AdWrapperConfiguration.
		/// </summary>
		private static class Keys
		{
			public const string ENABLED = "Enabled";
			public const string SECONDS_BETWEEN_INTERSTITIALS = "SecondsBetweenInterstitials";
			public const string ADVERTISEMENT_WARNING_ENABLED = "AdvertisementWarningEnabled";
			public const string CHALLENGE_TYPE = "ChallengeType";
			public const string EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL = "ExitOnAdvertisementAgeGateFail";
			public const string REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL = "RemoveAdvertisementOnAgeGateFail";
			public const string ADVERTISEMENT_WARNING_SHOW_ONCE = "AdvertisementWarningShowOnce";
			public const string ADVERTISEMENT_WARNING_FREQUENCY = "AdvertisementWarningFrequency";
			public const string LIST_OF_AD_SERVICES = "ListOfAdServices";
			public const string LIST_OF_DISABLED_LOCATIONS = "ListOfDisabledLocations";
			public const string LIST_OF_ENABLED_TELEMETRY_LOCATIONS = "ListOfEnabledTelemetryLocations";
			public const string FILTER_ACTIONS = "FilterActions";
			public const string REMOVE_STORE_ADVERTISEMENT_TEXT = "RemoveStoreAdvertisementText";
			public const string CHECK_CACHE_STATUS_EVERY_SESSION = "CheckCacheStatusEverySession";
			public const string HOURLY_INTERVAL_TO_CHECK_CACHE_STATUS = "HourlyIntervalToCheckCacheStatus";
			public const string ADULTHOOD_AGE = "AdulthoodAge";
			public const string REMOVE_ADS_BANNER_OVERRIDE_KEY = "RemoveAdsBannerOverrideKey";
			public const string INTRO_ADVERTISEMENT_TIME_OUT_TIME = "IntroAdvertisementTimeOutTime";
			public const string CONDITIONAL_LOCATIONS = "ConditionalLocations";
			public const string WARNING_VIEW_ACTION = "WarningViewAction";
		}
	}
}
