/*
 * Asset-based module initializer: it starts AdvertisementHelper, then loads the Chartboost and
 * Swrve wrappers, then reports success. The module counts as initialized while
 * AdvertisementHelper.Initialized is true.
 */
using Landano.Advertisements;
using TelraTia.Initialization.Modules;
using UnityEngine;

	[CreateAssetMenu(menuName = "ScriptableObjects/AdvertisementHelper/Module Initializer",
					 fileName = "AdvertisementHelperInitializer")]
	public class AdvertisementHelperInitializer : ModuleInitializer<AdvertisementHelperSettings>
	{
        protected override void InitializeModule()
        {
            // The helper is initialized before either wrapper is loaded.
            AdvertisementHelper.Initialize();
            Landano.Chartboost.CBWrapper.Load();
            Landano.Advertisements.Swrve.SwrveWrapper.Load();

            OnSuccess(); // !IMPORTANT! we have to call when we are done initializing
        }

        protected override bool IsModuleInitialized()
        {
            return AdvertisementHelper.Initialized;
        }
	}
