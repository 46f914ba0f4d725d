/*
 * Cancel control of the home-button confirmation. Firing it logs a "Cancel" tap with the current
 * game mode, disables the ok and cancel buttons and re-enables the home button. It also restarts
 * an animation that Update plays until ElapsedTime reaches m_AnimationDuration, sliding both
 * buttons from their offset spots back to their base spots beside the home button.
 */
using UnityEngine;

public class CancelButton : HomeButton
{

	#region Variables

	protected string m_TelemetryResult;

	#endregion Variables

	#region MonoBehaviour Functions
	protected override void Awake()
	{
		base.Awake();
		m_TelemetryResult = "Cancel";
	}

	public override void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}


		if (ElapsedTime < m_AnimationDuration)
		{
			ElapsedTime += Time.deltaTime;

			float ratio = GetRatio();

			m_OkButton.transform.position = Vector3.Lerp(m_HomeButton.transform.position + m_HomeButton.OkButtonBasePosition + m_HomeButton.m_OkButtonOffset, m_HomeButton.transform.position + m_HomeButton.OkButtonBasePosition, ratio);
			m_CancelButton.transform.position = Vector3.Lerp(m_HomeButton.transform.position + m_HomeButton.CancelButtonBasePosition + m_HomeButton.m_CancelButtonOffset, m_HomeButton.transform.position + m_HomeButton.CancelButtonBasePosition, ratio);

		}
	}


	#endregion MonoBehaviour Functions

	#region ToggleButton Functions

	public override void OnButtonFire()
	{
		base.OnButtonFire();

        Telemetry.MainMenuHome_Button_Tap(m_TelemetryResult, PersistantObjectManager.Instance.GameMode.ToString());

		// Zeroing ElapsedTime restarts the slide; while paused Update returns early, so the
		// animation resumes where it stopped.
		ElapsedTime = 0f;
		m_OkButton.m_IsEnabled = false;
		m_CancelButton.m_IsEnabled = false;
		m_HomeButton.m_IsEnabled = true;

	}

	#endregion ToggleButton Functions

}
