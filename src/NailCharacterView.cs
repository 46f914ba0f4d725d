/*
 * Runs the character-sticker phase of the nail design flow. OpenView picks an opening voice-over
 * and snaps the sticker scroll either to a sticker already on the nail or to an offset start.
 * OnViewOpened then chains the scroll controller, the sticker item manager and this view as
 * observers, puts the sticker managers in character mode, aligns the sticker stage to the nail's
 * character layer and, during a challenge, lays faded target outlines. A one-shot timer leads from
 * the opening voice-over to instruction voice-overs, and inactivity timers trigger reminder
 * voice-overs. Closing undoes the observer links, saves the stickers to the nail and clears the
 * outlines.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

public class NailCharacterView : NailView
{
	/// <summary>
	/// Duration in seconds given to m_VOTimer, whose m_OnDone runs PlayCharacterInstructionsVO.
	/// </summary>
	private const float DELAY_BETWEEN_VOS = 1f;
	
	public CustomStickerItemManager m_StickerItemManager;
	public GameObject m_StickerGameManager;
	private bool m_NextVOIsCharacterInstructions = false;
	/// <summary>
	/// Created again on each OpenView and ticked by hand in Update, so it only advances while the
	/// game is not paused.
	/// </summary>
	private Timer m_VOTimer;

	protected override void Update()
	{
		base.Update ();

		// Returning here freezes m_VOTimer during pause, so the delayed instruction voice-over
		// waits until play resumes.
		if(PauseManager.Instance.IsPaused)
		{
			return;
		}

		if(m_VOTimer != null)
		{
			m_VOTimer.Update();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(m_VOTimer != null)
		{
			// Detaches the handler so the timer holds no delegate into this destroyed view.
			m_VOTimer.m_OnDone -= this.PlayCharacterInstructionsVO;
		}
	}

	public override void OpenView(Dictionary<string, object> parameters)
	{
		base.OpenView (parameters);
		
		// Create new Timer
		m_VOTimer = new Timer(DELAY_BETWEEN_VOS, false);
		m_VOTimer.m_OnDone += this.PlayCharacterInstructionsVO;

		// Remains true until OnFocusGain clears it.
		m_IsInactive = true;

		// In Match This, when the current challenge reports its character requirements already met
		// for the current nail, the no-character voice-over plays instead of the intro.
		if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS && 
		   ChallengeManager.Instance.CurrentChallenge != null &&
		   ChallengeManager.Instance.CurrentChallenge.CharacterRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
		{
			this.PlayNoCharacterVO();
		}
		else
		{
			this.PlayCharacterIntroVO();
		}

		// Assumed true until the nail's character layer turns out to hold stickers.
		m_IsFirstTimeActivity = true;

		NailStickersLayer layer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer;

		if(layer != null)
		{
			int defaultScrollIndex = 0;
			if(layer.m_StickersOnNail.Count > 0)
			{
				// The item id is the name of the first child of the nail's first sticker. Snapping
				// to it and clearing the flag stops OnViewOpened from running its opening scroll.
				defaultScrollIndex = m_DraggableScrollController.GetItemIndexByItemId(layer.m_StickersOnNail[0].transform.GetChild(0).gameObject.name);
				m_DraggableScrollController.SnapToItem(defaultScrollIndex);
				m_IsFirstTimeActivity = false;
			}
			else
			{
				// With no stickers the target is (0 - 6) taken by GenericFunctions.Modulo over the
				// item count. This leaves the wheel in place for OnViewOpened's
				// ScrollToFromIndex(0, 6, null) to animate back to item 0.
				m_DraggableScrollController.SnapToItem( GenericFunctions.Modulo(defaultScrollIndex - 6, m_DraggableScrollController.m_InitialScrollData.m_ComponentList.Count) );
			}
		}
	}

	protected override void OnViewOpened ()
	{
		base.OnViewOpened ();

		// Scroll events reach m_StickerItemManager, which in turn notifies this view through
		// OnNotifyInactivityBehaviour. OnViewClosed removes both links.
		m_DraggableScrollController.RegisterObserver(m_StickerItemManager);
		m_StickerItemManager.RegisterObserver(this);

		// Both managers switch to character mode before the current nail's stickers are loaded
		// onto the stage.
		ScrollItemAssetManager.Instance.CharacterMode();
		CustomStickerOnStageManager.Instance.CharacterMode();

		CustomStickerOnStageManager.Instance.ChangeToCurrentNailStickers();
		CustomStickerOnStageManager.Instance.EnableAllStickersTouch();

		if(m_IsFirstTimeActivity)
			ScrollToFromIndex(0, 6, null);

		if(PersistantObjectManager.Instance.PreviewWindow != null)
		{
			PersistantObjectManager.Instance.PreviewWindow.ResetProgressIconState(GameEnums.eNailViewActivity.CHARACTER);

			if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				// The payoff is saved before the popup is triggered, so each finger type shows it
				// at most once for the character activity. The preview switches mode whenever the
				// requirements are met.
				if(ChallengeManager.Instance.CheckActivityRequirementsMet(GameEnums.eNailViewActivity.CHARACTER, PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
				{
					if(!ChallengeManager.Instance.HasActivityPayoffPlayed(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.CHARACTER))
					{
						ChallengeManager.Instance.SaveActivityPayoff(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.CHARACTER);

						Dictionary<string, object> modalParameters = new Dictionary<string, object>();
						modalParameters.Add(StepPayoffPopup.ICON_PARAMETER_NAME, new StepPayoffPopup.IconData(string.Empty, GameEnums.eNailViewActivity.CHARACTER));
						
						FlowManager.Instance.TriggerAction("GO_TO_STEP_PAYOFF_POPUP", modalParameters);
					}

					PersistantObjectManager.Instance.PreviewWindow.ChangeNailMode(GameEnums.eNailViewActivity.CHARACTER);
				}
			}
		}

		NailStickersLayer layer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer;

		if(layer != null)
		{
			// A faint mask shows while editing. OnViewClosed sets it back to 0.
			layer.SetWorldSpaceMaskAlpha(0.2f);
		}
		
		// The sticker stage copies the character layer's world scale and x/y position but keeps
		// its own z, so its depth stays the same.
		m_StickerGameManager.transform.SetLossyScale(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer.transform.lossyScale);
		Vector3 pos = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer.transform.position;
		pos.z = m_StickerGameManager.transform.position.z;
		m_StickerGameManager.transform.position = pos;

		// Target outlines are only drawn when a challenge is active.
		if(ChallengeManager.Instance.CurrentChallenge != null)
		{
			this.ApplyCharacterPuzzleOutlinesOnNail(PersistantObjectManager.Instance.HandController.CurrentNailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType);
		}
	}

	protected override void OnViewClosed ()
	{
		base.OnViewClosed ();

		// The null checks let closing proceed even if the serialized references are missing.
		if(m_DraggableScrollController != null)
		{
			m_DraggableScrollController.UnregisterObserver(m_StickerItemManager);
		}
		if(m_StickerItemManager != null)
		{
			m_StickerItemManager.UnregisterObserver(this);
		}
		CustomStickerOnStageManager.Instance.DisableAllStickersTouch();

		// Touch is turned off first, then the stage stickers are written to the current nail
		// before the layer's outlines are removed.
		CustomStickerOnStageManager.Instance.SaveCurrentStickersToCurrentNail();

		NailStickersLayer layer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer;

		if(layer != null)
		{
			layer.SetWorldSpaceMaskAlpha(0f);
			layer.RemoveStickerOutlines();
		}
	}

	protected override void OnFocusGain ()
	{
		base.OnFocusGain ();

		// Only the wheel timer stays active here. Resetting all timers afterwards starts every
		// count from zero.
		this.EnableInactivityTimer(InactivityTimerName.WHEEL, true);
		this.EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, false);
		this.ResetAllInactivityTimers();

		m_IsInactive = false;
	}

	protected override void InactivityBehaviour (string timerName)
	{
		base.InactivityBehaviour (timerName);

		// The reminder plays only when the VO_NAIL timer fires and nothing else is being spoken,
		// so voice-overs don't overlap.
		if(timerName.Equals(InactivityTimerName.VO_NAIL) && !VOController.Instance.IsVOPlaying)
		{
			this.PlayTrayReminderVOSequence();
		}
	}

	protected override void OnNotifyInactivityBehaviour(ISubject subject, object args)
	{
		// Item-manager notifications whose args is a ScrollTouchController reset only the wheel
		// timer. Other item-manager notifications go to the base class, and notifications from any
		// other subject are ignored.
		if(subject is ItemManager)
		{
			if(args is ScrollTouchController)
			{
				this.ResetInactivityTimer(InactivityTimerName.WHEEL);
			}
			else
				base.OnNotifyInactivityBehaviour(subject, args);
		}
	}

	private void PlayCharacterIntroVO()
	{
		// With no challenge or in free style, the intro plays once per session. Its flag is set
		// before playing. m_VOTimer.Start is passed to PlayVO, which ties the delayed instructions
		// to this intro.
		if(ChallengeManager.Instance.CurrentChallenge == null || ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE)
		{
			if(!VOConstants.Single_Session_VOs["DesignFlow_NailView_CharacterPhase_Intro"])
			{
				VOConstants.SetSingleSessionVOAsPlayed("DesignFlow_NailView_CharacterPhase_Intro");

				VOController.Instance.PlayVO(
					new VOController.sVOInfo("DesignFlow_NailView_CharacterPhase_Intro", false, true, 0.0f, 
			                         delegate(string VOPath)
			                         {
				                        this.ResetAllInactivityTimers();
			                         }
			                         ),
					m_VOTimer.Start);
			}
		}
		else
		{
			switch(ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode)
			{
				case GameEnums.eActivityId.MATCH_THIS:

					if(!VOConstants.Single_Session_VOs["MatchThis_NailView_CharacterPhase"])
					{
						VOConstants.SetSingleSessionVOAsPlayed("MatchThis_NailView_CharacterPhase");
						VOController.Instance.PlayVO(
							new VOController.sVOInfo("MatchThis_NailView_CharacterPhase", false, true, 0.0f, 
					                         delegate(string VOPath)
					                         {
						                        this.ResetAllInactivityTimers();
					                         }
					                         ),
							m_VOTimer.Start);
					}

					break;
				// Style That plays nothing here and never passes m_VOTimer.Start, so no
				// instruction voice-over follows.
				case GameEnums.eActivityId.STYLE_THAT:
					break;
			}
		}

		// Enabled whichever branch ran, so reminder voice-overs can follow the intro.
		this.EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
	}

	/// <summary>
	/// Runs only from m_VOTimer.m_OnDone.
	/// </summary>
	private void PlayCharacterInstructionsVO()
	{
		if(ChallengeManager.Instance.CurrentChallenge == null || ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE)
		{
			// In free style the full instruction sequence plays.
			VOController.Instance.PlayVOSequence(VOConstants.DesignFlow_NailView_CharacterPhase_InstructionsAll, true, false, 10f, 0.0f, delegate(string VOPath)
			                                     {
				                                        this.ResetAllInactivityTimers();
			                                     });
		}
		else
		{
			// In a challenge, the Match This phase line plays only if its session flag is still
			// clear. Instructions02 is queued in both cases.
			if(!VOConstants.Single_Session_VOs["MatchThis_NailView_CharacterPhase"])
			{
				VOConstants.SetSingleSessionVOAsPlayed("MatchThis_NailView_CharacterPhase");
				VOController.Instance.PlayVO(
							new VOController.sVOInfo("MatchThis_NailView_CharacterPhase", false, true, 0.0f, 
					                         delegate(string VOPath)
					                         {
						                        this.ResetAllInactivityTimers();
					                         }
					                         ),
							null);
			}
			
			VOController.Instance.PlayVO(
						new VOController.sVOInfo("DesignFlow_NailView_CharacterPhase_Instructions02", true, false, 0.0f, 
				                         delegate(string VOPath)
				                         {
					                        this.ResetAllInactivityTimers();
				                         },
				                         10f
				                         ),
						null);
		}
	}

	/// <summary>
	/// Called from InactivityBehaviour when the VO_NAIL timer fires.
	/// </summary>
	private void PlayTrayReminderVOSequence()
	{
		if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
		{
			VOController.Instance.PlayVOSequence(VOConstants.MatchThis_CharacterInactivitySequence, false, false, 15f, 0.0f, delegate(string VOPath)
			                                     {
				this.ResetAllInactivityTimers();
			});
		}
		else
		{
			// Sets the controller's shared DelayBetweenVOs to 15 before queueing the tray reminder
			// and then Instructions01.
			VOController.Instance.DelayBetweenVOs = 15f;
			VOController.Instance.PlayVO(
						new VOController.sVOInfo("DesignFlow_TrayReminder", false, false, 0.0f, 
				                         delegate(string VOPath)
				                         {
					                        this.ResetAllInactivityTimers();
				                         }
				                         ),
						null);
			
			VOController.Instance.PlayVO(
						new VOController.sVOInfo("DesignFlow_NailView_CharacterPhase_Instructions01", true, false, 0.0f, 
				                         delegate(string VOPath)
				                         {
					                        this.ResetAllInactivityTimers();
				                         }
				                         ),
						null);
		}
	}

	/// <summary>
	/// This line has no session flag and starts no timer, so it plays on every open where
	/// requirements are met and no instruction voice-over follows it.
	/// </summary>
	private void PlayNoCharacterVO()
	{
		VOController.Instance.PlayVO(
									 new VOController.sVOInfo("MatchThis_NailView_CharacterPhase_NoCharacter", false, true, 0.0f, 
				                         delegate(string VOPath)
				{
					this.ResetAllInactivityTimers();
				}
				),
									 null);
	}

	/// <summary>
	/// Builds one faded, non-draggable sticker for each character target the challenge defines for
	/// this finger, placed at the goal pose on the nail's character layer. Nothing happens when the
	/// challenge has no data for the finger.
	/// </summary>
	private void ApplyCharacterPuzzleOutlinesOnNail(Nail nail, GameEnums.eFingerType fingerType)
	{
		if(ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData.ContainsKey(fingerType))
		{
			CustomStickerOnStageManager stickerOnStageManager = StickerOnStageManager.Instance as CustomStickerOnStageManager;
			
			if(stickerOnStageManager != null)
			{
				// Set around the creation loop and cleared once it finishes.
				stickerOnStageManager.IsCreatingOutlines = true;
			}
			
			Challenge.ChallengeData nailData = ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[fingerType];

			if(nail != null && nailData != null)
			{
				for(int i = 0; i < nailData.m_CharacterIDs.Length; i++)
				{
					Challenge.ActivityID activityId = nailData.m_CharacterIDs[i];
					
					// The loop index in the name keeps containers distinct when a challenge
					// repeats an item id.
					GameObject sticker = new GameObject("StickerContainer" + i + "_" + activityId.m_ItemID);
					sticker.AddComponent<StickerTouchBehaviour> ();
					DroppedItem dItem = sticker.AddComponent<DroppedItem> ();
					
					ScrollItemAssetManager.Instance.CharacterMode();	// The scroll item asset manager must be in character mode to retrieve the sticker from the character directory rather than from resources.
					
					// This depends on the CharacterMode call just above.
					dItem.LoadDropItem(activityId.m_ItemID);

					TransformableController trController = dItem.GetComponentInChildren<TransformableController>();

					if(trController != null)
					{
						// Turning off the transform controller stops the player from moving or
						// scaling the outline.
						trController.m_IsEnabled = false;
					}
					
					sticker.transform.parent = nail.m_NailCharacterLayer.transform;
					// Scale, position and angle come from the challenge goal data, relative to the
					// character layer. z = i * 0.01 gives each outline its own depth, so the third
					// outline sits at 0.02.
					sticker.transform.localScale = Vector3.one * activityId.m_ScaleGoal;
					sticker.transform.localPosition = new Vector3(activityId.m_PositionX, activityId.m_PositionY, i * 0.01f);
					sticker.transform.localEulerAngles = new Vector3(0.0f, 0.0f, activityId.m_Angle);

					MeshRenderer[] rendererComponents = sticker.GetComponentsInChildren<MeshRenderer>();

					foreach(MeshRenderer renderer in rendererComponents)
					{
						// Unity's renderer.material gives each renderer its own material instance,
						// so setting alpha to 0.4 only fades this outline.
						Color fCol = renderer.material.color;
						fCol.a = 0.4f;
						renderer.material.color = fCol;
					}
					
					// Registering the outline with the layer lets RemoveStickerOutlines in
					// OnViewClosed clear it.
					nail.m_NailCharacterLayer.AddStickerOutline(sticker);
				}
			}
			
			if(stickerOnStageManager != null)
			{
				stickerOnStageManager.IsCreatingOutlines = false;
			}
		}
	}
}
