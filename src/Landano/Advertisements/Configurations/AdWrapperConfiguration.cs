/*
 * Holds one advertisement SDK wrapper's settings as read from a JSON hashtable and exposes them
 * through read-only properties. Every field starts from the Defaults values. LoadFromJsonFile then
 * overwrites the fields whose keys appear: scalars through GetValue with the matching Defaults
 * value passed as fallback, and arrays only when their key is present. The class is abstract and
 * is used through subclasses, and caching is switched off here.
 */
using System.Collections;

using UnityEngine;

using TelraTia;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace Landano.Advertisements.Configurations
{
	/// <summary>
	/// An object representation of the JSON data stored in an Ad SDK's .cfg file
	/// </summary>
	public abstract class AdWrapperConfiguration : SwrveDynamicConfiguration
	{
		/// <summary>
		/// This alternate key name is read only when InterstitialsFirstRun is absent; its spelling
		/// differs from Keys.INTERSTITIALS_FIRST_RUN.
		/// </summary>
		private const string INTERSITIALS_FIRST_RUN = "IntersitialsFirstRun";

		#region Private Members

		#region JSON Values

		private bool m_Enabled = Defaults.ENABLED;
		private bool m_TestModeEnabled = Defaults.TEST_MODE_ENABLED;
		private bool m_ShowAdsBeforeFreeLoop = Defaults.SHOW_ADS_BEFORE_FREE_LOOP;
		private bool m_UseAdvertisementButton = Defaults.USE_ADVERTISEMENT_BUTTON;
		private bool m_InterstitialsFirstRun = Defaults.INTERSTITIALS_FIRST_RUN;
		private int m_InterstitialsTimeInterval = Defaults.INTERSTITIALS_TIME_INTERVAL;
		private string m_SDKPrimaryID = string.Empty;
		private string m_SDKSecondaryID = string.Empty;
		/// <summary>
		/// The array fields reference the static arrays in Defaults, so every instance that has not
		/// loaded those keys shares the same array objects. Locations starts as a single
		/// AdEntry.Empty.
		/// </summary>
		private AdConfig.AdEntry[] m_Locations = Defaults.LOCATIONS;
		private string[] m_AlwaysShowLocations = Defaults.ALWAYS_SHOW_LOCATIONS;
		private string[] m_IgnoreTimeLocations = Defaults.IGNORE_TIME_LOCATIONS;
		private string[] m_IgnoreFrequencies = Defaults.IGNORE_FREQUENCIES;
		private string[] m_Parameters = Defaults.PARAMETERS;

		#endregion JSON Values

		#endregion Private Members

		#region Protected Members

		protected AdWrapperConfiguration() : base() { }

		protected override bool IsCacheEnabled { get { return false; } }

		/// <summary>
		/// JSON property names looked up by LoadFromJsonFile; the class is visible to subclasses.
		/// </summary>
		protected class Keys
		{
			public const string ENABLED = "Enabled";
			public const string SDK_PRIMARY_ID = "SDKPrimaryID";
			public const string SDK_SECONDARY_ID = "SDKSecondaryID";
			public const string TEST_MODE_ENABLED = "TestModeEnabled";
			public const string SHOW_ADS_BEFORE_FREE_LOOP = "ShowAdsBeforeFreeLoop";
			public const string USE_ADVERTISEMENT_BUTTON = "UseAdvertisementButton";
			public const string INTERSTITIALS_FIRST_RUN = "InterstitialsFirstRun";
			public const string INTERSTITIALS_TIME_INTERVAL = "InterstitialsTimeInterval";
			public const string LOCATIONS = "Locations";
			public const string ALWAYS_SHOW_LOCATIONS = "AlwaysShowLocations";
			public const string IGNORE_TIME_LOCATIONS = "IgnoreTimeLocations";
			public const string IGNORE_FREQUENCIES = "IgnoreFrequencies";
			public const string PARAMETERS = "Parameters";
		}

		/// <summary>
		/// Fallback values for the field initializers and for keys missing from the JSON. The array
		/// members are static fields rather than constants, and they are shared by reference.
		/// </summary>
		protected class Defaults
		{
			public const bool ENABLED = false;
			public const string SDK_PRIMARY_ID = "";
			public const string SDK_SECONDARY_ID = "";
			public const bool TEST_MODE_ENABLED = false;
			public const bool SHOW_ADS_BEFORE_FREE_LOOP = false;
			public const bool USE_ADVERTISEMENT_BUTTON = false;
			public const bool INTERSTITIALS_FIRST_RUN = false;
			public const int INTERSTITIALS_TIME_INTERVAL = 0;
			public static AdConfig.AdEntry[] LOCATIONS = new AdConfig.AdEntry[] { AdConfig.AdEntry.Empty };
			public static string[] ALWAYS_SHOW_LOCATIONS = new string[0];
			public static string[] IGNORE_TIME_LOCATIONS = new string[0];
			public static string[] IGNORE_FREQUENCIES = new string[0];
			public static string[] PARAMETERS = new string[0];
		}

		#endregion Protected Members

		#region Public Members

		#region JSON Values

		/// <summary>
		/// The locations that are always shown regardless of minimum delay time (e.g. "A_Location1", "A_Location2")
		/// </summary>
		public string[] AlwaysShowLocations { get { return m_AlwaysShowLocations; } }
		/// <summary>
		/// Is this config enabled
		/// </summary>
		public bool Enabled { get { return m_Enabled; } }
		/// <summary>
		/// The locations that are ignored based on Frequency in reference to time
		/// </summary>
		public string[] IgnoreFrequencies { get { return m_IgnoreFrequencies; } }
		/// <summary>
		/// Should the first run show an intersitial ad
		/// </summary>
		public bool InterstitialsFirstRun { get { return m_InterstitialsFirstRun; } }
		/// <summary>
		/// Seconds in-between each Intersitial Ad (0 for none)
		/// </summary>
		public int InterstitialsTimeInterval { get { return m_InterstitialsTimeInterval; } }
		/// <summary>
		/// The locations this Adwrapper requests ads for
		/// </summary>
		public AdConfig.AdEntry[] Locations { get { return m_Locations; } }
		/// <summary>
		/// SDK Parameters Associated to this configuration
		/// </summary>
		public string[] Parameters { get { return m_Parameters; } }
		/// <summary>
		/// The SDK Primary ID
		/// </summary>
		public string SDKPrimaryID { get { return m_SDKPrimaryID; } }
		/// <summary>
		/// The SDK Secondary ID
		/// </summary>
		public string SDKSecondaryID { get { return m_SDKSecondaryID; } }
		/// <summary>
		/// Should this Ad Wrapper show ads before the free-loop begins?
		/// </summary>
		public bool ShowAdsBeforeFreeLoop { get { return m_ShowAdsBeforeFreeLoop; } }
		/// <summary>
		/// Is test mode turned on
		/// </summary>
		public bool TestModeEnabled { get { return m_TestModeEnabled; } }

		/// <summary>
		/// The locations that always ignore Time in reference to Frequency
		/// </summary>
		public string[] IgnoreTimeLocations { get { return m_IgnoreTimeLocations; } }

		/// <summary>
		/// Should the native advertisement button be used by this wrapper
		/// </summary>
		public bool UseAdvertisementButton { get { return m_UseAdvertisementButton; } }
		#endregion JSON Values

		#endregion Public Members

		/// <summary>
		/// Does nothing when the file is null or its Values table is null or empty, leaving the
		/// previous values in place. Otherwise each scalar field is reassigned from its key, with
		/// the Defaults value passed as fallback. An array field changes only when its key exists,
		/// so a missing array key keeps whatever value was there before.
		/// </summary>
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				Hashtable jsonHashMap = jsonFile.Values;
				if (jsonHashMap != null && jsonHashMap.Count > 0)
				{
					m_Enabled = jsonHashMap.GetValue(Keys.ENABLED, Defaults.ENABLED);
					m_SDKPrimaryID = jsonHashMap.GetValue(Keys.SDK_PRIMARY_ID, Defaults.SDK_PRIMARY_ID);
					m_SDKSecondaryID = jsonHashMap.GetValue(Keys.SDK_SECONDARY_ID, Defaults.SDK_SECONDARY_ID);
					m_TestModeEnabled = jsonHashMap.GetValue(Keys.TEST_MODE_ENABLED, Defaults.TEST_MODE_ENABLED);
					m_ShowAdsBeforeFreeLoop = jsonHashMap.GetValue(Keys.SHOW_ADS_BEFORE_FREE_LOOP, Defaults.SHOW_ADS_BEFORE_FREE_LOOP);
					m_UseAdvertisementButton = jsonHashMap.GetValue(Keys.USE_ADVERTISEMENT_BUTTON, Defaults.USE_ADVERTISEMENT_BUTTON);
					// When the correct key is absent, the alternate key is read instead and a
					// warning is logged. The warning also appears when neither spelling is
					// present, in which case the Defaults value is passed as fallback.
					if (!jsonHashMap.ContainsKey(Keys.INTERSTITIALS_FIRST_RUN))
					{
						m_InterstitialsFirstRun = jsonHashMap.GetValue(INTERSITIALS_FIRST_RUN, Defaults.INTERSTITIALS_FIRST_RUN);
						Debug.LogWarning("One of your AdWrapper configs (AppLovin, Chartboost, MoPub, Vungle) is using the old, incorrect spelling of 'IntersitialsFirstRun'. Please correct it to 'InterstitialsFirstRun'.");
					}
					else
					{
						m_InterstitialsFirstRun = jsonHashMap.GetValue(Keys.INTERSTITIALS_FIRST_RUN, Defaults.INTERSTITIALS_FIRST_RUN);
					}
					m_InterstitialsTimeInterval = jsonHashMap.GetValue(Keys.INTERSTITIALS_TIME_INTERVAL, Defaults.INTERSTITIALS_TIME_INTERVAL);
					// Locations are handled by case. If the key is absent, the current array is
					// kept. A null value resets it to Defaults.LOCATIONS. An ArrayList is rebuilt
					// entry by entry. Any other type logs an error and leaves the current array
					// unchanged.
					if (jsonHashMap.ContainsKey(Keys.LOCATIONS))
					{
						if (jsonHashMap[Keys.LOCATIONS] != null)
						{
							if (jsonHashMap[Keys.LOCATIONS].GetType() == typeof(ArrayList))
							{
								ArrayList list = (ArrayList)jsonHashMap[Keys.LOCATIONS];
								m_Locations = new AdConfig.AdEntry[list.Count];
								for (int i = 0; i < list.Count; i++)
								{
									// Each list item is passed as a Hashtable, or as null if it is
									// some other type, to AdEntry.FromHashtable, and the JSON
									// order is kept.
									m_Locations[i] = AdConfig.AdEntry.FromHashtable(list[i] as Hashtable);
								}
							}
							else
							{
								Debudge.LogError("Config Format Changed from Hashtable to ArrayList. AdService won't function until this is fixed");
							}
						}
						else
						{
							m_Locations = Defaults.LOCATIONS;
						}
					}

					// Unlike Locations, this value is cast straight to ArrayList, so a value of
					// another type throws InvalidCastException and a null value fails at Count.
					// The three blocks below follow the same pattern.
					if (jsonHashMap.Contains(Keys.ALWAYS_SHOW_LOCATIONS))
					{
						ArrayList alwaysShow = (ArrayList)jsonHashMap[Keys.ALWAYS_SHOW_LOCATIONS];
						m_AlwaysShowLocations = new string[alwaysShow.Count];
						for (int i = 0; i < m_AlwaysShowLocations.Length; i++)
						{
							// Each element is cast to string, so a non-string element throws. For
							// example, ["A", "B"] becomes a two-element array in the same order.
							m_AlwaysShowLocations[i] = (string)alwaysShow[i];
						}
					}

					if (jsonHashMap.Contains(Keys.IGNORE_TIME_LOCATIONS))
					{
						ArrayList ignoreTime = (ArrayList)jsonHashMap[Keys.IGNORE_TIME_LOCATIONS];
						m_IgnoreTimeLocations = new string[ignoreTime.Count];
						for (int i = 0; i < m_IgnoreTimeLocations.Length; i++)
						{
							m_IgnoreTimeLocations[i] = (string)ignoreTime[i];
						}
					}

					if (jsonHashMap.Contains(Keys.IGNORE_FREQUENCIES))
					{
						ArrayList ignoreFrequency = (ArrayList)jsonHashMap[Keys.IGNORE_FREQUENCIES];
						m_IgnoreFrequencies = new string[ignoreFrequency.Count];
						for (int i = 0; i < m_IgnoreFrequencies.Length; i++)
						{
							m_IgnoreFrequencies[i] = (string)ignoreFrequency[i];
						}
					}

					if (jsonHashMap.Contains(Keys.PARAMETERS))
					{
						ArrayList parameters = (ArrayList)jsonHashMap[Keys.PARAMETERS];
						m_Parameters = new string[parameters.Count];
						for (int i = 0; i < m_Parameters.Length; i++)
						{
							m_Parameters[i] = (string)parameters[i];
						}
					}
				}
			}
		}
	}
}
