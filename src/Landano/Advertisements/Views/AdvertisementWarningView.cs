namespace Landano.Advertisements.Views
{
	using System;
    using TelraTia.AgeGates;
    using TelraTia.BelnoTra.Views.Dialogs;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Utilities;
	using Configurations;

    /// <summary>
    /// Decides what the user sees before the next scene when an ad warning is required: a localized
    /// message box, a one-attempt age gate, or both chained. The choice depends on the configured
    /// warning view action, the stored birth year and underage status. Confirming the message box
    /// triggers CLOSE. Closing it opens the age gate in MESSAGE_BOX_AGE_GATE mode when no birth
    /// year is saved, and otherwise moves on. Age gate results are saved under
    /// PASSED_ADVERTISEMENT_AGEGATE and may quit the app on failure. In AGE_GATE_MESSAGE_BOX mode,
    /// a success can lead back to the message box. Moving on raises OnDidPassAdWarningView and then
    /// triggers m_NextSceneActionKey with the configured scene load mode.
    /// </summary>
    public class AdvertisementWarningView : View
	{	
		public const string PASSED_AGEGATE_KEY = "PASSED_ADVERTISEMENT_AGEGATE";

		private static Action m_OnDidPassAdWarningView;
		public static event Action OnDidPassAdWarningView
		{
			add
			{
				// Removing before adding keeps each static subscriber registered at most once.
				m_OnDidPassAdWarningView -= value;
				m_OnDidPassAdWarningView += value;
			}
			remove
			{
				m_OnDidPassAdWarningView -= value;
			}
		}

		[SerializeField] protected string m_NextSceneActionKey = "GO_TO_MAIN_MENU";
		[SerializeField] protected LoadSceneMode m_SceneLoadingMode = LoadSceneMode.Additive;

	    [Header("Warning Message")]
		[SerializeField] protected string m_DialogMessageKey = "AGEGATE_DISABLE_ADS";

		protected virtual void ShowAdvertisementMessageBox(AdvertisementAdConfig.eWarningViewAction viewAction)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.IsLocalized = true;
			dialogBuilder.ConfirmButtonText = "CONFIRM_BUTTON_MSG";
			dialogBuilder.MessageText = m_DialogMessageKey;
			dialogBuilder.TextSizeOverride = 32;
			// The age gate is chained only in MESSAGE_BOX_AGE_GATE mode and only while no birth
			// year is saved. Every other case closes straight to the next scene.
			if (viewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX_AGE_GATE
				&& !SaveManager.Instance.ContainsKey("BIRTHYEAR"))
			{
				dialogBuilder.Closed += ShowAdvertisementAgeGate;
				dialogBuilder.Confirmed += TriggerCloseFlowAction;
			}
			else
			{
				dialogBuilder.Closed += TriggerNextSceneFlowAction;
				dialogBuilder.Confirmed += TriggerCloseFlowAction;
			}
			dialogBuilder.ShowDialog();
		}
		
		protected void TriggerCloseFlowAction()
		{
			FlowManager.Instance.TriggerAction("CLOSE");
		}

		protected void ShowAdvertisementAgeGate()
		{
			AgeGateBuilder builder = new AgeGateBuilder();
			builder.ChallengeType = AdvertisementHelper.GetChallengeType();
			builder.FlowAction = AdvertisementHelper.GetFlowAction();
			builder.FullScreenCloseButtonEnabled = AdvertisementHelper.FullScreenCloseButtonEnabled();
			// The gate allows a single attempt, saves the birth year and shows no result or
			// leaving screens, so outcomes come back only through the two callbacks hooked below.
			builder.MaxAttempts = 1;
			builder.SaveBirthYear = true;
			builder.ShowResultMessage = false;
			builder.ShowLeavingAgeGate = false;
			if (builder.ChallengeType == AgeGate.eChallengeType.AGE)
			{
				// Enum names are compared as strings, so "MESSAGE_BOX" matches MESSAGE_BOX,
				// MESSAGE_BOX_AGE_GATE and AGE_GATE_MESSAGE_BOX alike. The title is therefore
				// hidden for an AGE challenge in any of those three modes.
				if (AdvertisementHelper.Configuration.WarningViewAction.ToString().Contains(AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX.ToString()))
				{
					builder.ShowTitle = false;
				}
			}
			builder.Succeeded += AgeGateSucceeded;
			builder.Closed += OnAgeGateClosed;
			builder.ShowAgeGate();
		}

		private void AgeGateSucceeded()
		{
			//Advertisements can only be turned off in the messagebox of the advertisement warning view
			if (AdvertisementHelper.GetWarningViewAction() == AdvertisementAdConfig.eWarningViewAction.AGE_GATE_MESSAGE_BOX)
			{
				// Reopens the message box in plain MESSAGE_BOX mode, so closing it moves on
				// instead of chaining into another age gate.
				if (!SaveManager.Instance.ContainsKey("BIRTHYEAR") || AdvertisementHelper.IsUnderage())
				{
					ShowAdvertisementMessageBox(AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX);
					return;
				}
			}
			TriggerNextSceneFlowAction();
		}

		protected override void OnViewOpened()
		{
			base.OnViewOpened();
			if (AdvertisementHelper.ShouldShowAdvertisementWarning())
			{
				AdvertisementAdConfig.eWarningViewAction warningViewAction = AdvertisementHelper.GetWarningViewAction();
				if (warningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX || warningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX_AGE_GATE)
				{
					ShowAdvertisementMessageBox(warningViewAction);
				}
				else if (warningViewAction == AdvertisementAdConfig.eWarningViewAction.AGE_GATE || warningViewAction == AdvertisementAdConfig.eWarningViewAction.AGE_GATE_MESSAGE_BOX)
				{
					// The gate is shown only when the mixed-audience gate is enabled for the
					// country and no birth year is saved. Otherwise the stored underage status
					// decides.
					if (AdvertisementHelper.IsAdvertisementMixedAudienceGateEnabledByCountry() && !SaveManager.Instance.ContainsKey("BIRTHYEAR"))
					{
						ShowAdvertisementAgeGate();
					}
					else if (!AdvertisementHelper.IsUnderage())
					{	//We can go to the main menu
						TriggerNextSceneFlowAction();
					}
					else
					{	//The person is underage We show the advertisement box
						ShowAdvertisementMessageBox(AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX);
					}
				}
				else
				{
					TriggerNextSceneFlowAction();
				}
			}
			else
			{
				TriggerNextSceneFlowAction();
			}
		}

		protected void OnAgeGateClosed(AgeGate.eResult result)
		{
			// A cancelled gate leaves the saved flag as it was. Any other result saves whether it
			// was SUCCESS.
			if (result != AgeGate.eResult.CANCELLED)
			{
                SaveManager.Instance.Save(PASSED_AGEGATE_KEY, result == AgeGate.eResult.SUCCESS);
            }

			//Application should close if ExitAppOnFailure is set to 1 and result was not SUCCESS
			if (AdvertisementHelper.ShouldExitOnAgeGateFailure() && result != AgeGate.eResult.SUCCESS)
			{
				Application.Quit();
			}
			else if (result != AgeGate.eResult.SUCCESS) //Age challenge success goes on in AgeGateSucceeded
			{
				TriggerNextSceneFlowAction();
			}
		}

		protected virtual void TriggerNextSceneFlowAction()
		{
			// The static delegate has no empty default, so it is checked for null before it is
			// raised.
			if (m_OnDidPassAdWarningView != null)
			{
				m_OnDidPassAdWarningView();
			}
			FlowManager.Instance.TriggerAction(m_NextSceneActionKey, null, null, m_SceneLoadingMode);
		}
	}
}
