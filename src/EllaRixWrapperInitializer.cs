/*
 * Runs the wrapper module's setup. When the settings enable the telemetry console, it instantiates
 * the console prefab from Resources and keeps it across scene loads, then reports success.
 */
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "EllaRixWrapperInitializer", menuName = "ScriptableObjects/EllaRixWrapper/Module Initializer")]
public class EllaRixWrapperInitializer : ModuleInitializer<EllaRixWrapperSettings>
{
    protected override void InitializeModule()
    {
        if (m_Settings.IsTelemetryConsoleEnabled)
        {
            string telemetryPrefab = m_Settings.TelemetryConsolePrefabPath;
            GameObject telemetryInstance = InitializerUtility.CreateResourceInstance<GameObject>(telemetryPrefab);
            // A failed load gives null, and setup still reports success.
            if (telemetryInstance != null)
            {
                Object.DontDestroyOnLoad(telemetryInstance);
            }
        }

        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        // As long as an instance exists.
        return true;
    }
}
