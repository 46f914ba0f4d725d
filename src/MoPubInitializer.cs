using TelraTia.Initialization.Modules;
using UnityEngine;

#if MOPUB || MOPUB_MEDIATION
[CreateAssetMenu(fileName = "MoPubInitializer", menuName = "ScriptableObjects/MoPub/Module Initializer")]
public class MoPubInitializer : ModuleInitializer<MoPubSettings>
{
    protected override void InitializeModule()
    {
        Landano.MoPub.MoPubWrapper.Load();
        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return Landano.Advertisements.AdWrapper.IsInitialized<Landano.MoPub.MoPubWrapper>();
    }
}
#endif
