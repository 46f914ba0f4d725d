/*
 * Supplies the wrapper module's settings: a console flag and the Resources-relative path of the
 * console prefab.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "EllaRixWrapperSettings", menuName = "ScriptableObjects/EllaRixWrapper/Module Settings")]
public class EllaRixWrapperSettings : ModuleSettings
{
    public bool IsTelemetryConsoleEnabled
    {
        // IsFlurryBuild returns false, so this flag is false and the initializer skips creating
        // the console.
        get { return IsFlurryBuild(); }
    }

    public string TelemetryConsolePrefabPath
    {
        get { return m_TelemetryConsolePrefabPath; }
    }

    static bool IsFlurryBuild()
    {
        return false;
    }

    [SerializeField]
    [Tooltip("The path to the TelemetryConsole prefab (relative to Resources/).")]
    private string m_TelemetryConsolePrefabPath = "Prefabs/TelemetryConsole";
}
