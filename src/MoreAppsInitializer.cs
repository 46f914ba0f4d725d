using UnityEngine;
using TelraTia.Initialization.Modules;

/// <summary>
/// Scriptable object which will be used to initialize the MoreApps module.
/// </summary>
[CreateAssetMenu(fileName = "MoreAppsInitializer", menuName = "ScriptableObjects/MoreApps/Module Initializer")]
public class MoreAppsInitializer : ModuleInitializer<MoreAppsSettings>
{
	protected override void InitializeModule()
	{
		string buttonPrefabPath = m_Settings.ButtonPrefabPath;
		string overlayPrefabPath = m_Settings.OverlayPrefabPath;
		//Button prefab is required
		if (string.IsNullOrEmpty(buttonPrefabPath))
		{
			Fail("Missing button prefab path.");
			return;
		}
		//Init MoreApps and send the button resource path
		TelraTia.MoreApps.MoreAppsManager.Instance.Initialize(buttonPrefabPath);
		//Check to see if there is an overlay path to add
		if (!string.IsNullOrEmpty(overlayPrefabPath))
		{
			TelraTia.MoreApps.MoreAppsManager.Instance.SetCustomOverlayPath(overlayPrefabPath);
		}
		//Since we are not animating in this, just say it is successful.
		OnSuccess();
	}

	protected override bool IsModuleInitialized()
	{
		return !TelraTia.MoreApps.MoreAppsManager.IsInstanceNull;
	}
}
