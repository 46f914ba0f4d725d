/*
 * Module initializer asset that loads the video-ad wrapper and reports the module as initialized
 * once AdWrapper says that wrapper is.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "VungleInitializer" , menuName = "ScriptableObjects/Vungle/Module Initializer" )]
public class VungleInitializer : TelraTia.Initialization.Modules.ModuleInitializer< VungleSettings >
{
	// Methods
  protected override void InitializeModule()
  {
    Landano.Vungle.VungleWrapper.Load();
    // Success is reported right after Load returns.
    this.OnSuccess();
  }

  protected override bool IsModuleInitialized()
  {
		return Landano.Advertisements.AdWrapper.IsInitialized< Landano.Vungle.VungleWrapper >();
  }
}
