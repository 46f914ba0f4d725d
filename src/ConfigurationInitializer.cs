/*
 * Sets up the configuration singleton, then starts the data server client with the app identifier,
 * system language and a cached ProductionURL (null if no cached settings), then reports success.
 */
using TelraTia.Initialization.Modules;
using TelraTia.JsonUtilities;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Configuration/Module Initializer", fileName = "ConfigurationInitializer")]
public class ConfigurationInitializer : ModuleInitializer<ConfigurationSettings>
{
	protected override void InitializeModule()
	{
		ConfigurationManager.Instance.Initialize();
		JSONFile dataServerSettings = DataServerClient.Instance.CachedJSONFileForKey("DataServerClient");
		DataServerClient.Instance.Initialize(Application.identifier, Application.systemLanguage.ToString(), (dataServerSettings != null) ? dataServerSettings.GetStringValue("ProductionURL", null) : null);
		OnSuccess();
	}

	protected override bool IsModuleInitialized()
	{
		// True once anything reads Instance, whether or not Initialize ran.
		return !ConfigurationManager.IsInstanceNull;
	}
}
