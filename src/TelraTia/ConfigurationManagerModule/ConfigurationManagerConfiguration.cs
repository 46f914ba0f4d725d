/*
 * Configuration stored under the key "Configurations", giving typed lookups and JSON
 * round-tripping on the inherited m_Configuration. Each member treats a missing m_Configuration as
 * a no-op: lookups yield the caller's default, parsing does nothing and serialization returns
 * null.
 */
using TelraTia.ConfigurationManagerModule;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.ConfigurationManagerModule
{
	public class ConfigurationManagerConfiguration : SwrveDynamicConfiguration
	{
		private const string CONFIG_FILENAME = "Configurations";

		protected override string Key => CONFIG_FILENAME;

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
		}

		public T GetValue<T>(string key, T defaultValue = default(T))
		{
			T result = defaultValue;
			if (m_Configuration != null && m_Configuration.Values != null)
			{
				result = m_Configuration.Values.GetValue(key, defaultValue);
			}
			return result;
		}

		public void FromJsonString(string json)
		{
			if (m_Configuration != null)
			{
				m_Configuration.ParseFromString(json);
			}
		}

		public string ToJsonString()
		{
			string result = null;
			if (m_Configuration != null)
			{
				result = m_Configuration.ToJson(false);
			}
			return result;
		}
	}
}
