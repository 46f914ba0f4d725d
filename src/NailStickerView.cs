/*
 * Runs the sticker step of a nail activity. OpenView starts the opening voice-over and snaps the
 * sticker tray, either to the first sticker already on the nail or to an offset from which
 * OnViewOpened scrolls in. OnViewOpened then links the tray to m_StickerItemManager and this view
 * as observers, puts the sticker managers into sticker mode, and aligns m_StickerGameManager with
 * the nail's sticker layer. With a challenge loaded, it also lays semi-transparent target outlines
 * on the nail. A one-shot m_VOTimer chains the intro voice-over into the instructions, and
 * inactivity timers play reminders. OnViewClosed unlinks the observers, saves the placed stickers
 * to the nail and hides the layer's mask and outlines.
 */
using TelraTia.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The NailStickerView</summary>
public class NailStickerView : NailView
{
	/// <summary>
	/// Length in seconds of m_VOTimer, the gap between the intro voice-over and
	/// PlayStickerInstructionsVO.
	/// </summary>
	private const float DELAY_BETWEEN_VOS = 1f;

	public CustomStickerItemManager m_StickerItemManager;
	public GameObject m_StickerGameManager;
	private bool m_NextVOIsStickerInstructions;

	/// <summary>
	/// Rebuilt on each OpenView; when done it calls PlayStickerInstructionsVO.
	/// </summary>
	private Timer m_VOTimer;

	#region Unity Lifecycle

	protected override void Update()
	{
		base.Update();

		// Returning here keeps m_VOTimer from advancing while the game is paused.
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_VOTimer != null)
	 	{
			m_VOTimer.Update();
	 	}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_VOTimer != null)
		{
			// Detaches the handler so the timer no longer points at this destroyed view.
			m_VOTimer.m_OnDone -= PlayStickerInstructionsVO;
		}
	}

	#endregion

	#region NailView Implementation

	public override void OpenView(Dictionary<string, object> parameters)
	{
		base.OpenView(parameters);

		// m_VOTimer.Start is handed to the intro PlayVO calls; once running, the timer fires
		// PlayStickerInstructionsVO after DELAY_BETWEEN_VOS.
		m_VOTimer = new Timer(DELAY_BETWEEN_VOS, false);
		m_VOTimer.m_OnDone += PlayStickerInstructionsVO;

		// Stays true until OnFocusGain clears it; NailView.OnVOTimerDone plays challenge feedback
		// only when it is false.
		m_IsInactive = true;

		// In MATCH_THIS, if the challenge's sticker requirements are already met, only the
		// no-sticker voice-over plays. That path starts neither m_VOTimer nor the VO_NAIL
		// inactivity timer.
		if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS &&
			ChallengeManager.Instance.CurrentChallenge != null &&
			ChallengeManager.Instance.CurrentChallenge.StickerRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
		{
			PlayNoStickerVO();
		}
		else
		{
			PlayStickerIntroVO();
		}

		m_IsFirstTimeActivity = true;
		NailStickersLayer stickersLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer;
		if (stickersLayer != null)
		{
			int itemIndex = 0;

			if (stickersLayer.m_StickersOnNail.Count > 0)
			{
				// Takes the name of the first placed sticker's first child as the tray item ID, so
				// the tray opens on that sticker.
				itemIndex = m_DraggableScrollController.GetItemIndexByItemId(stickersLayer.m_StickersOnNail[0].transform.GetChild(0).gameObject.name);

				m_DraggableScrollController.SnapToItem(itemIndex);

				// Clearing this makes OnViewOpened skip the animated first scroll, because the
				// tray already shows a placed sticker.
				m_IsFirstTimeActivity = false;
			}
			else
			{
				// itemIndex is still 0 here, so this snaps six items before item 0. With 20 tray
				// items, Modulo(-6, 20) gives 14, the same start that ScrollToFromIndex(0) later
				// uses.
				m_DraggableScrollController.SnapToItem(GenericFunctions.Modulo(itemIndex - INITIAL_SCROLL_ITEM_NUMBER, m_DraggableScrollController.m_InitialScrollData.m_ComponentList.Count));
			}
		}
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		// The tray notifies the item manager, which notifies this view; that chain drives
		// OnNotifyInactivityBehaviour.
		m_DraggableScrollController.RegisterObserver(m_StickerItemManager);
		m_StickerItemManager.RegisterObserver(this);

		ScrollItemAssetManager.Instance.StickersMode();

		CustomStickerOnStageManager.Instance.StickersMode();
		CustomStickerOnStageManager.Instance.ChangeToCurrentNailStickers();
		CustomStickerOnStageManager.Instance.EnableAllStickersTouch();

		// Scrolls from six items back to item 0 with touches blocked until NailView sees
		// SCROLL_FINISHED.
		if (m_IsFirstTimeActivity)
		{
			ScrollToFromIndex(0);
		}

		if (PersistantObjectManager.Instance.PreviewWindow != null)
		{
			PersistantObjectManager.Instance.PreviewWindow.ResetProgressIconState(GameEnums.eNailViewActivity.STICKERS);

			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				// The payoff flag is saved before the popup is triggered, so each nail type shows
				// the sticker payoff once. When the popup returns, NailView.GainFocus fires the
				// next button.
				if (ChallengeManager.Instance.CheckActivityRequirementsMet(GameEnums.eNailViewActivity.STICKERS, PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType) &&
					!ChallengeManager.Instance.HasActivityPayoffPlayed(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.STICKERS))
				{
					ChallengeManager.Instance.SaveActivityPayoff(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.STICKERS, true);

					Dictionary<string, object> stepPayoffParameters = new Dictionary<string, object>
					{
						{ StepPayoffPopup.ICON_PARAMETER_NAME, new StepPayoffPopup.IconData(string.Empty, GameEnums.eNailViewActivity.STICKERS) }
					};

					FlowManager.Instance.TriggerAction("GO_TO_STEP_PAYOFF_POPUP", stepPayoffParameters, null);
				}

				PersistantObjectManager.Instance.PreviewWindow.ChangeNailMode(GameEnums.eNailViewActivity.STICKERS);
			}
		}

		// Enable Sticker Layer
		NailStickersLayer stickersLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer;
		if (stickersLayer != null)
		{
			// The mask is lightened only while this view is open; OnViewClosed sets it back to 0.
			stickersLayer.SetWorldSpaceMaskAlpha(0.2f);
		}

        // Copies the sticker layer's world scale and x/y onto m_StickerGameManager but keeps its
        // own z.
        m_StickerGameManager.transform.SetLossyScale(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer.transform.lossyScale);
		Vector3 pos = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer.transform.position;
		pos.z = m_StickerGameManager.transform.position.z;
		m_StickerGameManager.transform.position = pos;

		// Create and show nail sticker puzzle outlines.
		if (ChallengeManager.Instance.CurrentChallenge != null)
		{
			// Target outlines exist only with a challenge; free play gets none.
			ApplyStickerPuzzleOutlinesOnNail(PersistantObjectManager.Instance.HandController.CurrentNailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType);
		}
	}

	protected override void OnViewClosed()
	{
		base.OnViewClosed();

		if (m_DraggableScrollController != null)
		{
			m_DraggableScrollController.UnregisterObserver(m_StickerItemManager);
		}

		if (m_StickerItemManager != null)
		{
			m_StickerItemManager.UnregisterObserver(this);
		}

		CustomStickerOnStageManager.Instance.DisableAllStickersTouch();
		// Touch is disabled first, then the on-stage stickers are written back to the current
		// nail.
		CustomStickerOnStageManager.Instance.SaveCurrentStickersToCurrentNail();

		// Disable Sticker Layer
		NailStickersLayer stickersLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer;
		if (stickersLayer != null)
		{
			stickersLayer.SetWorldSpaceMaskAlpha(0f);
			// Removes the outlines that ApplyStickerPuzzleOutlinesOnNail added through
			// AddStickerOutline.
			stickersLayer.RemoveStickerOutlines();
		}
	}

	protected override void OnFocusGain()
	{
		base.OnFocusGain();

		// At first the wheel hint timer runs and the next-button timer does not; an ItemContainer
		// notification in NailView swaps them.
		EnableInactivityTimer(InactivityTimerName.WHEEL, true);
		EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, false);
		ResetAllInactivityTimers();

		m_IsInactive = false;
	}
	#endregion

	protected override void InactivityBehaviour(string timerName)
	{
		base.InactivityBehaviour(timerName);

		// VO
		if (timerName.Equals(InactivityTimerName.VO_NAIL))
		{
			// Does not start the reminder sequence over a voice-over that is already playing.
			if (!VOController.Instance.IsVOPlaying)
			{
				PlayTrayReminderVOSequence();
			}
		}
	}

	protected override void OnNotifyInactivityBehaviour(ISubject subject, object args)
	{
		// Notifications from other subjects are ignored. Scroll touches from the tray only reset
		// the wheel timer. Other ItemManager arguments reach NailView, which handles
		// ItemContainer.
		if (subject is ItemManager)
		{
			if (args is ScrollTouchController)
			{
				ResetInactivityTimer(InactivityTimerName.WHEEL);
			}
			else
			{
				base.OnNotifyInactivityBehaviour(subject, args);
			}
		}
	}

	#region VOs

	private void PlayStickerIntroVO()
	{
		// The default intro plays with no challenge or in FREE_STYLE. STYLE_THAT plays nothing
		// here, which leaves m_VOTimer unstarted.
		bool doUseDefaultStickerVO = ChallengeManager.Instance.CurrentChallenge == null ||
			ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE;
		if (!doUseDefaultStickerVO)
		{
			switch (ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode)
			{
				case GameEnums.eActivityId.MATCH_THIS:
				{
					// The flag is set before playing, so this voice-over plays at most once per
					// session.
					if (!VOConstants.Single_Session_VOs["MatchThis_NailView_Stickers+Gems"])
					{
						VOConstants.Single_Session_VOs["MatchThis_NailView_Stickers+Gems"] = true;
						VOController.Instance.PlayVO(
							new VOController.sVOInfo("MatchThis_NailView_Stickers+Gems",
												   false,
												   true,
												   0f,
												   (string VOPath) => {
													   ResetAllInactivityTimers();
												   }),
							m_VOTimer.Start);
					}
					break;
				}
				case GameEnums.eActivityId.STYLE_THAT:
				{
					break;
				}
			}
		}

		if (doUseDefaultStickerVO)
		{
			if (!VOConstants.Single_Session_VOs["DesignFlow_NailView_Stickers+Gems_Intro"])
			{
				VOConstants.Single_Session_VOs["DesignFlow_NailView_Stickers+Gems_Intro"] = true;
				VOController.Instance.PlayVO(
				new VOController.sVOInfo("DesignFlow_NailView_Stickers+Gems_Intro",
										 false,
										 true,
										 0f,
										 (string VOPath) => {
											 ResetAllInactivityTimers();
										 }),
					m_VOTimer.Start);
			}
		}

		// Enabled on every path, so VO_NAIL inactivity can trigger PlayTrayReminderVOSequence.
		EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
	}

	private void PlayStickerInstructionsVO()
	{
		VOController.Instance.PlayVO(
			new VOController.sVOInfo("DesignFlow_NailView_Stickers+Gems_Instructions01",
								   true,
								   false,
								   0f,
								   (string VOPath) => {
									   ResetAllInactivityTimers();
								   }),
			null);
	}

	private void PlayTrayReminderVOSequence()
	{
		// MATCH_THIS plays its own reminder sequence with a 15-second value. Other modes set the
		// controller's delay to 15 seconds and then play the tray reminder followed by the
		// instructions.
		if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
		{
			VOController.Instance.PlayVOSequence(VOConstants.MatchThis_StickerInactivitySequence,
			                                     false,
			                                     false,
			                                     15f,
			                                     0f,
			                                     (string VOPath) => {
				                                     ResetAllInactivityTimers();
				                                     });
		}
		else
		{
			VOController.Instance.DelayBetweenVOs = 15f;
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_TrayReminder",
			                                                      false,
			                                                      false,
			                                                      0f,
			                                                      (string VOPath) => {
				                                                      ResetAllInactivityTimers();
			                                                      }));
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_Stickers+Gems_Instructions01",
			                                                      true,
			                                                      false,
			                                                      0f,
			                                                      (string VOPath) => {
				                                                      ResetAllInactivityTimers();
			                                                      }));
		}
	}

	private void PlayNoStickerVO()
	{
		VOController.Instance.PlayVO(new VOController.sVOInfo("MatchThis_NailView_Stickers+Gems_NoStickers",
		                                                      false,
		                                                      true,
		                                                      0f, 
		                                                      (string VOPath) => {
			                                                      ResetAllInactivityTimers();
		                                                      }));
	}

	#endregion

	/// <summary>
	/// Creates semi-transparent outlines of the challenge's stickers on the nail.
	/// </summary>
	/// <param name="nail">Nail.</param>
	/// <param name="fingerType">Finger type.</param>
	public void ApplyStickerPuzzleOutlinesOnNail(Nail nail, GameEnums.eFingerType fingerType)
	{
		// Fingers without challenge data get no outlines.
		if (ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData.ContainsKey(fingerType))
		{
			CustomStickerOnStageManager stickersManager = StickerOnStageManager.Instance as CustomStickerOnStageManager;
			if (stickersManager != null)
			{
				// The flag is set true around outline creation and cleared at the end; it is set
				// only if the instance is a CustomStickerOnStageManager.
				stickersManager.IsCreatingOutlines = true;
			}

			Challenge.ChallengeData targetNail = ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[fingerType];

			if (nail != null && targetNail != null)
			{
				// create a new sticker per ID
				for (int i = 0; i < targetNail.m_StickerIDs.Length; i++)
				{
					Challenge.ActivityID stickerID = targetNail.m_StickerIDs[i];
					// The name holds the index and item ID, for example StickerContainer2_
					// followed by the ID.
					GameObject newObj = new GameObject("StickerContainer" + i + "_" + stickerID.m_ItemID);
					StickerTouchBehaviour behaviour = newObj.AddComponent<StickerTouchBehaviour>();

					// Sticker mode is reapplied before each LoadDropItem call.
					ScrollItemAssetManager.Instance.StickersMode();
					DroppedItem dItem = newObj.AddComponent<DroppedItem>();
					dItem.LoadDropItem(stickerID.m_ItemID);

					// disable it's transform touches since we'll be using our outline highlighter
					TransformableController tController = dItem.GetComponentInChildren<TransformableController>();
					if (tController != null)
					{
						tController.m_IsEnabled = false;
					}

					newObj.transform.parent = nail.m_NailStickersLayer.transform;
					newObj.transform.localScale = Vector3.one * stickerID.m_ScaleGoal;
					// Each outline gets its own depth: the third one (i = 2) sits at z 0.02.
					newObj.transform.localPosition = new Vector3(stickerID.m_PositionX, stickerID.m_PositionY, i * 0.01f);
					newObj.transform.localEulerAngles = new Vector3(0, 0, stickerID.m_Angle);

					// Set semi-transparent outline
					MeshRenderer[] rends = newObj.GetComponentsInChildren<MeshRenderer>();
					for (int idx = 0; idx < rends.Length; ++idx)
					{
						Color color = rends[idx].material.color;
						// Alpha 0.4 on every renderer material makes the outline see-through.
						color.a = 0.4f; // set transparency
						rends[idx].material.color = color;
					}

					// Registering the outline with the layer lets RemoveStickerOutlines clear it
					// on close.
					nail.m_NailStickersLayer.AddStickerOutline(newObj);
				}
			}

			if (stickersManager != null)
			{
				stickersManager.IsCreatingOutlines = false;
			}
		}
	}
}
