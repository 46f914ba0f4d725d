using UnityEngine;
using TelraTia.PackDefinitionModule;

public class OkButton : CancelButton
{
	protected override void Awake()
	{
		base.Awake();
		m_TelemetryResult = "Succeed";
	}
	
	public override void OnButtonFire()
	{
		base.OnButtonFire();

		//if we are in match this mode, be sure to send the ending challenge
		if( PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS )
		{
			//send the end event
			Telemetry.MatchThismatchthis_Timer_End();
			GenericFunctions.TelemetryInvoke("MatchThismatchthis_Challenge" + ChallengeManager.Instance.CurrentMatchThisChallengeNumber + "_Timer_End");
		}
		else
		{
			Telemetry.FreeStylefreestyle_Timer_End();
		}

		GenericFunctions.GoToMainMenu();
		m_OkButton.m_IsEnabled	= false;
		m_CancelButton.m_IsEnabled = false;
		m_HomeButton.m_IsEnabled = false;
	}
}
