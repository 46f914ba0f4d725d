using TelraTia.Telemetry;

/// <summary>
/// Hand view button referrences the hand manager's current nail.
/// </summary>
public class HandViewButton : ActionUIButton
{
    public HandViewButton()
        : base()
	{
	}

    public override void OnButtonFire()
	{
		// Stop the main menu nails telemetry
		Telemetry.MainMenuTimer_Nail_End();

		if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.FREE_STYLE)
		{
			Telemetry.MainMenuNails_Completed();

			if (PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsFirstTimeModified)
			{
				GenericFunctions.TelemetryInvoke("FreeStylefreestyle_" + GameConstants.ORDINAL_NUMBERS[PersistantObjectManager.Instance.HandController.CurrentNailIndex] + "_Nail_Complete_Initial");
            }
			else
			{
				GenericFunctions.TelemetryInvoke("FreeStylefreestyle_" + GameConstants.ORDINAL_NUMBERS[PersistantObjectManager.Instance.HandController.CurrentNailIndex] + "_Nail_Complete_Repeat");
            }
		}
		
		// Base OnButtonFire() switches to the nail view - what we want in most cases to switch to the next nail..
		// zooming out will call OnActivityComplete in FlowManager
		base.OnButtonFire();
	}
}
