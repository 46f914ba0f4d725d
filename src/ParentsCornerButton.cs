/*
 * A button that starts hidden. When fired, it stops every audio channel and logs which view it was
 * tapped from. It then hides the more-apps button and triggers the parents corner flow action,
 * using the iPhone variant on 16:9 screens.
 */
using UnityEngine;

/// <summary>
/// Handles transitioning to the parents corner.
/// </summary>
public class ParentsCornerButton : UIButton
{
	private const string FLOW_GO_TO_PARENTS_CORNER = "GO_TO_PARENTS_CORNER";
	private const string FLOW_GO_TO_PARENTS_CORNER_IPHONE = "GO_TO_PARENTS_CORNER_IPHONE";

	/********************************* FUNCTIONS *********************************/
	
	protected override void Awake()
	{
		base.Awake();
		// Deactivated right after base setup, so it can't be tapped until other code activates it.
		gameObject.SetActive(false);
	}

	public override void OnButtonFire()
	{
		AudioManager.Instance.StopMusic(false);
		AudioManager.Instance.StopSFX();
		AudioManager.Instance.StopUIMusic(false);
		AudioManager.Instance.StopUISFX();
		AudioManager.Instance.StopVOSFX(false);
		AudioManager.Instance.StopCustomMusic();

		Telemetry.MainMenuParentsCornerButton_Tapped(GetTelemetryLocation());
		TelraTia.MoreApps.MoreAppsManager.Instance.HideMoreAppsButtonImmediately();
		// Only the 16:9 iPhone ratio gets the separate action; every other ratio uses the default
		// one.
		if(GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
		{
			FlowManager.Instance.TriggerAction(FLOW_GO_TO_PARENTS_CORNER_IPHONE);
		}
		else
		{
			FlowManager.Instance.TriggerAction(FLOW_GO_TO_PARENTS_CORNER);
		}
		base.OnButtonFire();

	}

	private string GetTelemetryLocation()
	{
		// Both views of each album share one label, and any other view key gives an empty string.
		switch(FlowManager.Instance.CurrentView.Key)
		{
		case "MAIN_MENU":
			return "Main Menu";
		case "GALLERY":
		case "GALLERY_FULL_VIEW":
			return "Kids Album";
		case "PARENTS_GALLERY_VIEW":
		case "PARENTS_GALLERY_FULL_VIEW":
			return "Parents Album";
		default:
			return string.Empty;
		}
	}
}
