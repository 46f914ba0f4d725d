/*
 * Holds the age gate settings read from the "AgeGate" dynamic configuration: the default challenge
 * type, the minimum and maximum age, whether the full-screen close button is on, and a challenge
 * type for each overridden firing location. The base class finds the data by Key and passes the
 * parsed JSON to LoadFromJsonFile. Until that runs, or when the file is null or its table is
 * empty, each field keeps its value from Defaults. GetLocationOverride then chooses the challenge
 * type for a firing location from this state.
 */
using System.Collections;
using System.Collections.Generic;

using TelraTia;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.AgeGates.Configurations
{
	/// <summary>
	/// An object representation of the JSON data stored in the AgeGate config file: the challenge
	/// type, the age range of the birth year and mixed audience challenges, and the challenge type
	/// to use at given firing locations.
	/// </summary>
	public class AgeGateConfiguration : SwrveDynamicConfiguration
	{
		#region Private Members

		private const string CONFIG_FILENAME = "AgeGate";

		private AgeGate.eChallengeType m_AgeGateChallengeType = Defaults.CHALLENGE_TYPE;
		private int m_MinimumAge = Defaults.MINIMUM_AGE;
		private int m_MaximumAge = Defaults.MAXIMUM_AGE;
		private bool m_FullScreenCloseButtonEnabled = Defaults.FULL_SCREEN_CLOSE_BUTTON_ENABLED;
		/// <summary>
		/// Maps a firing location to its challenge type. Only non-DEFAULT types are stored, so a
		/// hit in this map always names a concrete type.
		/// </summary>
		private Dictionary<string, AgeGate.eChallengeType> m_LocationOverrides = new Dictionary<string, AgeGate.eChallengeType>();

		#endregion Private Members

		#region Public Members

		public AgeGate.eChallengeType AgeGateChallengeType { get { return m_AgeGateChallengeType; } }
		public int MinimumAge { get { return m_MinimumAge; } }
		public int MaximumAge { get { return m_MaximumAge; } }
		public bool FullScreenCloseButtonEnabled { get { return m_FullScreenCloseButtonEnabled; } }

		#endregion Public Members

		protected override string Key { get { return CONFIG_FILENAME; } }

		/// <summary>
		/// The challenge type for a firing location: its override if the config names one, else
		/// the configured challenge type.
		/// </summary>
		public AgeGate.eChallengeType GetLocationOverride(string location)
		{
			AgeGate.eChallengeType type;

			if (string.IsNullOrEmpty(location) || !m_LocationOverrides.TryGetValue(location, out type))
			{
				type = m_AgeGateChallengeType;
			}

			return type;
		}

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				Hashtable values = jsonFile.Values;
				// An empty table returns before any assignment, so the earlier values stay in
				// place, including the overrides, rather than going back to Defaults.
				if (values != null && values.Count > 0)
				{
					m_AgeGateChallengeType = values.GetValue(Keys.CHALLENGE_TYPE, Defaults.CHALLENGE_TYPE);
					m_MinimumAge = values.GetValue(Keys.MINIMUM_AGE, Defaults.MINIMUM_AGE);
					m_MaximumAge = values.GetValue(Keys.MAXIMUM_AGE, Defaults.MAXIMUM_AGE);
					m_FullScreenCloseButtonEnabled = values.GetValue(Keys.FULL_SCREEN_CLOSE_BUTTON_ENABLED, Defaults.FULL_SCREEN_CLOSE_BUTTON_ENABLED);

					// Cleared before reading, so a location that is gone from a reloaded file
					// stops overriding.
					m_LocationOverrides.Clear();
					Hashtable overrides = values.GetValue<Hashtable>(Keys.LOCATION_OVERRIDES, null);
					if (overrides != null)
					{
						foreach (DictionaryEntry entry in overrides)
						{
							// An entry that GetValue reads as DEFAULT is skipped, whether it names
							// DEFAULT or falls back to it. For example, "Shop": "DEFAULT" adds
							// nothing, and that location then uses the configured challenge type.
							AgeGate.eChallengeType type = overrides.GetValue(entry.Key, AgeGate.eChallengeType.DEFAULT);
							if (type != AgeGate.eChallengeType.DEFAULT)
							{
								m_LocationOverrides[entry.Key.ToString()] = type;
							}
						}
					}
				}
			}
		}

		private static class Defaults
		{
			public const AgeGate.eChallengeType CHALLENGE_TYPE = AgeGate.eChallengeType.SEQUENCE;
			/// <summary>
			/// Age limits start at the challenge's own default range, so an unconfigured file and
			/// the challenges agree.
			/// </summary>
			public const int MINIMUM_AGE = Challenges.AgeGateChallenge.DEFAULT_MIN_AGE;
			public const int MAXIMUM_AGE = Challenges.AgeGateChallenge.DEFAULT_MAX_AGE;
			public const bool FULL_SCREEN_CLOSE_BUTTON_ENABLED = true;
		}

		private static class Keys
		{
			public const string CHALLENGE_TYPE = "ChallengeType";
			public const string MINIMUM_AGE = "MinimumAge";
			public const string MAXIMUM_AGE = "MaximumAge";
			public const string LOCATION_OVERRIDES = "LocationOverrides";
			public const string FULL_SCREEN_CLOSE_BUTTON_ENABLED = "FullScreenCloseButtonEnabled";
		}
	}
}
