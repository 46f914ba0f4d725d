/*
 * Module initializer asset that loads the save manager's data, reports success, and treats the
 * module as ready once its instance exists.
 */
using UnityEngine;

using TelraTia.Initialization.Modules;

[CreateAssetMenu(fileName="SaveManagerInitializer", menuName="ScriptableObjects/SaveManager/Module Initializer")]
public class SaveManagerInitializer : ModuleInitializer<SaveManagerSettings>
{
	override protected void InitializeModule()
	{
		SaveManager.Instance.Load();
		OnSuccess();
	}
	
	override protected bool IsModuleInitialized()
	{
		return !SaveManager.IsInstanceNull;
	}
}
