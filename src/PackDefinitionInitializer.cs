using TelraTia.Initialization.Modules;
using UnityEngine;

/// <summary>
/// PackDefinition Initializer DataAsset behaviour implementation.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/PackDefinition/Module Initializer"
               , fileName = "PackDefinitionInitializer")]
public class PackDefinitionInitializer : ModuleInitializer<PackDefinitionSettings>
{
    #region Module overrides
        
    /// <summary>
    /// Performs module initialization.
    /// </summary>
    protected override void InitializeModule()
    {
        ActiveItemManager.Instance.Initialize();

        // Initialize the pack definitions module.
        Singleton<TelraTia.PackDefinitionModule.PackDefinition>.PrewarmInstance();

        OnSuccess();
    }

    /// <summary>
    /// Indicates whether the module is initialized.
    /// </summary>
    /// <returns><c>true</c>, if module initialized, <c>false</c> otherwise.</returns>
    protected override bool IsModuleInitialized()
    {
        return !ActiveItemManager.IsInstanceNull;
    }
    #endregion
}
