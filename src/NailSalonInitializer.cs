/*
 * Game initializer asset that sets the home-button flow action from the screen ratio and installs
 * advertisement callbacks that read saved flags. It then increments the session count and starts
 * or records telemetry for main-menu timing, first purchase, the audio and language settings and
 * whether the user has paid.
 */
using TelraTia.Initialization;
using TelraTia.Settings.Initialization;
using TelraTia.Telemetry;
using TelraTia.UnityIAP;
using Landano.Advertisements;
using UnityEngine;

[CreateAssetMenu(fileName = "NailSalonInitializer", menuName = "ScriptableObjects/Nail Salon/Game Initializer")]
public class NailSalonInitializer : GameInitializer
{
	protected override void InitializeGame()
	{
		if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
		{
			SettingsInitializer.Configuration.HomeButtonFlowAction = "GO_TO_MAIN_MENU_IPHONE";
		}
		else
		{
			SettingsInitializer.Configuration.HomeButtonFlowAction = "GO_TO_MAIN_MENU";
		}

		// The lambdas read SaveManager each time they are called, so later saves are seen rather
		// than values fixed at startup.
		AdvertisementHelper.IsFreeLoopCompleted = () =>
		{
			return SaveManager.Instance.Load("FREE_LOOP_COMPLETED", false);
		};

		AdvertisementHelper.CanShowAdvertisements = () =>
		{
			// Ads are allowed unless age-gate removal applies; then they need the saved pass flag,
			// which defaults to false.
			return	AdvertisementHelper.ShouldRemoveAdvertisementOnAgeGateFail() ? SaveManager.Instance.Load("PASSED_ADVERTISEMENT_AGEGATE", false) : true;
		};

		SaveManager.Instance.TotalSessionCount++;

		Telemetry.MainMenuTimer_Session_Start();
		
		Telemetry.MainMenuIAP_First_Served_Timer_Start();
		// First-purchase tracking starts only for users with no recorded purchase.
		if(!SaveManager.Instance.FirstPurchaseDone)
		{
			Telemetry.MainMenuIAP_First_Purchase_Start();
		}

        Telemetry.ParentsCornersettings_Language(LocalizationManager.Instance.Language);
        Telemetry.ParentsCornersettings_Soundeffects(AudioManager.Instance.IsSFXMuted ? "Off" : "On");
        Telemetry.ParentsCornersettings_Music(AudioManager.Instance.IsMusicMuted ? "Off" : "On");
		Telemetry.ParentsCornersettings_Voiceovers(AudioManager.Instance.IsVOEnabled ? "On" : "Off");

		// Reports Paid if any product has been purchased, otherwise Free.
		Telemetry.MainMenuSession_User_Type(StoreUtility.IsAnyProductPurchased() ? "Paid" : "Free");

	}
}
