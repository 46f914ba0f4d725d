/*
 * Unity asset that starts the AppLovin module by registering its ad wrapper and reporting success
 * at once; readiness comes from the shared ad wrapper initialized check.
 */
using TelraTia;
using TelraTia.Initialization.Modules;
using Landano.AppLovin;
using UnityEngine;


[CreateAssetMenu(fileName = "AppLovinInitializer",
                 menuName = "ScriptableObjects/AppLovin/Module Initializer")]
public class AppLovinInitializer : ModuleInitializer<AppLovinSettings>
{
    protected override void InitializeModule()
    {
        AppLovinWrapper.Load();
        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return Landano.Advertisements.AdWrapper.IsInitialized<AppLovinWrapper>();
    }
}
