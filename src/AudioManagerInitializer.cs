using TelraTia.Initialization.Modules;
using UnityEngine;

/// <summary>
/// Initialization module for the <see cref="AudioManager"/>
/// </summary>
[CreateAssetMenu(fileName="AudioManagerInitializer", menuName="ScriptableObjects/AudioManager/Module Initializer")]
public class AudioManagerInitializer : ModuleInitializer<AudioManagerSettings>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AudioManagerInitializer"/> class.
    /// </summary>
    public AudioManagerInitializer()
    {
    }

    /// <summary>
    /// Initializes the module.
    /// </summary>
    protected override void InitializeModule()
    {
	    AudioManager.Instance.Initialize();
	    AudioManager.Instance.UseLocalizedVO = m_Settings.IsVoiceoverLocalized;
	    OnSuccess();
    }

    /// <summary>
    /// Gets a value indicating whether or not the module has been initialized.
    /// </summary>
    protected override bool IsModuleInitialized()
    {
        return !AudioManager.IsInstanceNull;
    }
}
