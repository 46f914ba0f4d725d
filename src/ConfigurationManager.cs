/*
 * Lazily created singleton holding two configurations: one loaded from a stored file and a custom
 * copy that can be overwritten from JSON. Lookups read whichever one is current. Initialize must
 * run first, and each update of the loaded file switches back to it, re-syncs the custom copy and
 * raises m_OnConfigManagerInitialized.
 */
using TelraTia.ConfigurationManagerModule;
using TelraTia.Configurations;
using UnityEngine;

public class ConfigurationManager
{
	public delegate void OnConfigManagerInitialized();

	/// <summary>
	/// Raised only from OnConfigurationUpdated, not from Initialize itself.
	/// </summary>
	public static OnConfigManagerInitialized m_OnConfigManagerInitialized;

	private ConfigurationManagerConfiguration m_Configuration;

	private ConfigurationManagerConfiguration m_CustomConfiguration;

	/// <summary>
	/// Refers to m_Configuration or m_CustomConfiguration, never a third object, so
	/// IsUsingCustomFile can compare by reference.
	/// </summary>
	private ConfigurationManagerConfiguration m_CurrentConfiguration;

	private static ConfigurationManager m_Instance;

	public static bool IsInstanceNull => m_Instance == null;

	public static ConfigurationManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new ConfigurationManager();
			}
			return m_Instance;
		}
	}

	public bool IsUsingCustomFile => m_CurrentConfiguration == m_CustomConfiguration;

	public override string ToString()
	{
		string text = null;
		if (m_CurrentConfiguration != null)
		{
			text = m_CurrentConfiguration.ToJsonString();
		}
		return text ?? string.Empty;
	}

	/// <summary>
	/// Both objects are created only once, so repeated calls never add a second Updated handler or
	/// load again; each call still makes the loaded file current and overwrites custom edits with
	/// its contents.
	/// </summary>
	public void Initialize()
	{
		if (m_CustomConfiguration == null)
		{
			m_CustomConfiguration = DynamicConfiguration.Create<ConfigurationManagerConfiguration>();
		}
		if (m_Configuration == null)
		{
			m_Configuration = DynamicConfiguration.Create<ConfigurationManagerConfiguration>();
			m_Configuration.Updated += OnConfigurationUpdated;
			m_Configuration.Load();
		}
		m_CurrentConfiguration = m_Configuration;
		ResetCustomConfigFile();
	}

	public void UpdateCustomFile(string json)
	{
		if (m_CustomConfiguration != null)
		{
			m_CustomConfiguration.FromJsonString(json);
		}
	}

	public void UseCustomConfigFile(bool enabled)
	{
		// Switching copies no data; the custom copy keeps whatever UpdateCustomFile or the last
		// reset put in it.
		m_CurrentConfiguration = ((!enabled) ? m_Configuration : m_CustomConfiguration);
	}

	public void ResetCustomConfigFile()
	{
		string json = m_Configuration.ToJsonString();
		if (m_CustomConfiguration != null)
		{
			m_CustomConfiguration.FromJsonString(json);
		}
	}

	public string GetStringValue(string key, string defaultValue = "")
	{
		return GetValue(key, defaultValue);
	}

	public int GetIntValue(string key, int defaultValue = 0)
	{
		return GetValue(key, defaultValue);
	}

	public float GetFloatValue(string key, float defaultValue = 0f)
	{
		return GetValue(key, defaultValue);
	}

	public bool GetBoolValue(string key, bool defaultValue = false)
	{
		return GetValue(key, defaultValue);
	}

	public object GetObjectValue(string key, object defaultValue = null)
	{
		return GetValue(key, defaultValue);
	}

	public T GetValue<T>(string key, T defaultValue = default(T))
	{
		T result = defaultValue;
		// Before Initialize no configuration is current, so every getter returns its default.
		if (m_CurrentConfiguration != null)
		{
			result = m_CurrentConfiguration.GetValue(key, defaultValue);
		}
		return result;
	}

	private void OnConfigurationUpdated(DynamicConfiguration configuration)
	{
		m_CurrentConfiguration = m_Configuration;
		ResetCustomConfigFile();
		if (m_OnConfigManagerInitialized != null)
		{
			m_OnConfigManagerInitialized();
		}
	}
}
