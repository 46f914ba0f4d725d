/*
 * Turns the loaded JSON table into typed settings. LoadFromJsonFile reads each top-level key with
 * its default from Defaults, then rebuilds the location table by passing each Locations value to
 * LocationEntry.FromHashtable. Readers get values through the read-only properties.
 * GetLocationEntry never returns null: for an unknown location it returns the shared Empty entry,
 * so callers can compare against that. Until a load finds a non-empty table, every property keeps
 * its value from Defaults and the location table stays empty.
 */
using System.Collections;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// An object representation of the JSON data stored in the MoreApps config file: the more apps
	/// page, how it is opened, and for each location where a more apps button shows, the apps it
	/// cycles through and its timings.
	/// </summary>
	public class MoreAppsConfig : SwrveDynamicConfiguration
	{
		#region Nested Types

		public class LocationEntry
		{
			/// <summary>
			/// One instance is shared by every lookup that misses, so changing its fields would
			/// change what all of those lookups return.
			/// </summary>
			public static readonly LocationEntry Empty = new LocationEntry();

			public List<string> Apps = new List<string>();
			public string Mask = string.Empty;
			public string Outline = string.Empty;
			public float Delay;
			public float ShowTime;
			public float HideTime;
			public float CycleStartDelayInSecs;
			public float AppCycleTimeInSecs;
			public float LandanoIconShowTimeInSec;
			/// <summary>
			/// Kept as text in the same shape as the default "0,0"; it is not parsed here.
			/// </summary>
			public string ButtonOffsetPercentage = "0,0";

			public static LocationEntry FromHashtable(Hashtable values)
			{
				var entry = new LocationEntry();
				if (values != null)
				{
					// Each item is stored through ToString, so a number in the JSON list becomes
					// its text form; when Apps is absent the list stays empty.
					ArrayList apps = values.GetValue<ArrayList>("Apps", null);
					if (apps != null)
					{
						foreach (object app in apps)
						{
							entry.Apps.Add(app.ToString());
						}
					}
					// Missing string keys keep the field's own initial value, and missing timings
					// fall back to 0.
					entry.Mask = values.GetValue("Mask", entry.Mask);
					entry.Outline = values.GetValue("Outline", entry.Outline);
					entry.Delay = values.GetValue("Delay", 0f);
					entry.ShowTime = values.GetValue("ShowTime", 0f);
					entry.HideTime = values.GetValue("HideTime", 0f);
					entry.CycleStartDelayInSecs = values.GetValue("CycleStartDelayInSecs", 0f);
					entry.AppCycleTimeInSecs = values.GetValue("AppCycleTimeInSecs", 0f);
					entry.LandanoIconShowTimeInSec = values.GetValue("LandanoIconShowTimeInSec", 0f);
					entry.ButtonOffsetPercentage = values.GetValue("ButtonOffsetPercentage", entry.ButtonOffsetPercentage);
				}
				return entry;
			}
		}

		#endregion Nested Types

		#region Private Members

		private const string CONFIG_FILENAME = "MoreApps";

		private bool m_Enabled = Defaults.ENABLED;
		private string m_ContentUrl = Defaults.CONTENT_URL;
		private bool m_UseContentAgeGate = Defaults.USE_CONTENT_AGE_GATE;
		private bool m_UseUnscaledTime = Defaults.USE_UNSCALED_TIME;
		private int m_WebViewCaching = Defaults.WEB_VIEW_CACHING;
		private float m_StandardImageResolution = Defaults.STANDARD_IMAGE_RESOLUTION;
		private Dictionary<string, LocationEntry> m_Locations = new Dictionary<string, LocationEntry>();

		#endregion Private Members

		#region Public Members

		public bool Enabled { get { return m_Enabled; } }
		public string ContentUrl { get { return m_ContentUrl; } }
		public bool UseContentAgeGate { get { return m_UseContentAgeGate; } }
		public bool UseUnscaledTime { get { return m_UseUnscaledTime; } }
		/// <summary>The Android web view cache mode the page is opened with (-1: the default).</summary>
		public int WebViewCaching { get { return m_WebViewCaching; } }
		public float StandardImageResolution { get { return m_StandardImageResolution; } }
		public IDictionary<string, LocationEntry> Locations { get { return m_Locations; } }

		#endregion Public Members

		protected override string Key { get { return CONFIG_FILENAME; } }

		public LocationEntry GetLocationEntry(string location)
		{
			LocationEntry entry;
			// The null-or-empty check comes first because Dictionary.TryGetValue throws on a null
			// key.
			if (string.IsNullOrEmpty(location) || !m_Locations.TryGetValue(location, out entry))
			{
				entry = LocationEntry.Empty;
			}
			return entry;
		}

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				Hashtable values = jsonFile.Values;
				// An empty or missing table returns early and leaves every current value
				// untouched, including the location table.
				if (values != null && values.Count > 0)
				{
					m_Enabled = values.GetValue(Keys.ENABLED, Defaults.ENABLED);
					m_ContentUrl = values.GetValue(Keys.CONTENT_URL, Defaults.CONTENT_URL);
					m_UseContentAgeGate = values.GetValue(Keys.USE_CONTENT_AGE_GATE, Defaults.USE_CONTENT_AGE_GATE);
					m_UseUnscaledTime = values.GetValue(Keys.USE_UNSCALED_TIME, Defaults.USE_UNSCALED_TIME);
					m_WebViewCaching = values.GetValue(Keys.WEB_VIEW_CACHING, Defaults.WEB_VIEW_CACHING);
					m_StandardImageResolution = values.GetValue(Keys.STANDARD_IMAGE_RESOLUTION, Defaults.STANDARD_IMAGE_RESOLUTION);

					// Clearing before refilling makes a reload drop locations that are no longer
					// in the file. A Locations value that is not a table still gets an entry: "as
					// Hashtable" yields null, and FromHashtable(null) returns an entry with no
					// apps.
					m_Locations.Clear();
					Hashtable locations = values.GetValue<Hashtable>(Keys.LOCATIONS, null);
					if (locations != null)
					{
						foreach (DictionaryEntry location in locations)
						{
							m_Locations[location.Key.ToString()] = LocationEntry.FromHashtable(location.Value as Hashtable);
						}
					}
				}
			}
		}

		private static class Defaults
		{
			public const bool ENABLED = true;
			public const string CONTENT_URL = "";
			public const bool USE_CONTENT_AGE_GATE = true;
			public const bool USE_UNSCALED_TIME = true;
			public const int WEB_VIEW_CACHING = -1;
			public const float STANDARD_IMAGE_RESOLUTION = 128f;
		}

		private static class Keys
		{
			public const string ENABLED = "Enabled";
			public const string CONTENT_URL = "ContentUrl";
			public const string USE_CONTENT_AGE_GATE = "UseContentAgeGate";
			public const string USE_UNSCALED_TIME = "UseUnscaledTime";
			public const string WEB_VIEW_CACHING = "WebViewCaching";
			public const string STANDARD_IMAGE_RESOLUTION = "StandardImageResolution";
			public const string LOCATIONS = "Locations";
		}
	}
}
