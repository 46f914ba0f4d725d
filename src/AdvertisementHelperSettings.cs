/*
 * Empty settings asset that gives the advertisement helper module its ModuleSettings type.
 */
using Landano.Advertisements;
using TelraTia.Initialization.Modules;
using UnityEngine;

	[CreateAssetMenu(menuName = "ScriptableObjects/AdvertisementHelper/Module Settings",
					 fileName = "AdvertisementHelperSettings")]
	public class AdvertisementHelperSettings: ModuleSettings
	{

	}
