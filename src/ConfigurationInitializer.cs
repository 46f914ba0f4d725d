using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Configuration/Module Initializer", fileName = "ConfigurationInitializer")]
public class ConfigurationInitializer : ModuleInitializer<ConfigurationSettings>
{
	protected override void InitializeModule()
	{
		ConfigurationManager.Instance.Initialize();
		OnSuccess();
	}

	protected override bool IsModuleInitialized()
	{
		return !ConfigurationManager.IsInstanceNull;
	}
}
