/*
 * Startup module that brings up CameraManager and, when the settings enable overlays, instantiates
 * the overlay prefabs and keeps them across scene loads before reporting success. The module
 * counts as initialized as soon as a CameraManager instance exists.
 */
using UnityEngine;

using TelraTia.Initialization.Modules;
using Landano.Hardware;

using TelraTia.Initialization;

[CreateAssetMenu(fileName = "CameraManagerInitializer", menuName = "ScriptableObjects/CameraManager/Module Initializer")]
public class CameraManagerInitializer : ModuleInitializer<CameraManagerSettings>
{
    protected override void InitializeModule()
    {
        CameraManager.Init();

        if (m_Settings.IsOverlayEnabled)
        {
            GameObject[] overlayPrefabs = m_Settings.OverlayPrefabs;
            GameObject[] overlasComponents = InitializerUtility.Instantiate(overlayPrefabs);
            InitializerUtility.DontDestroyOnLoad(overlasComponents);
        }


        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return !CameraManager.IsInstanceNull;
    }
}
