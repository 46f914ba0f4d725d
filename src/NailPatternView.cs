/*
 * Runs the nail pattern screen: a color wheel (m_PaletteScrollController), a draggable pattern
 * tray and a slider all report to OnNotify, which writes color, pattern, scale or tip offset into
 * the current nail's pattern layer. OpenView must run before any notification arrives, because it
 * fetches that layer from the hand controller, restores the slider and snaps both scrollers to the
 * saved or default items. Voice-over starts on open, and a timer ticked in Update can queue the
 * instruction sequence afterwards. Inactivity timers replay reminders and, in Match This mode,
 * pulse whichever control still fails the challenge.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.PackDefinitionModule;

public class NailPatternView : NailView {

	#region Variables

	/// <summary>
	/// Tray item id that clears the pattern; recoloring and scale or offset updates skip it.
	/// </summary>
	public const string EMPTY_NAIL_ID = "PatternEmpty";

	/// <summary>
	/// Delay handed to PlayVOSequence between the instruction clips.
	/// </summary>
	private const float DELAY_BETWEEN_VOS = 10.0f;
	/// <summary>
	/// Fallback pattern id used when the configuration has no "DefaultNailPatternID" value.
	/// </summary>
	public const string DEFAULT_PATTERN_ID = "PatternEmpty";

	public CircularScrollItemController m_PaletteScrollController;

	public UISlider m_Slider;

	public PulseObject m_ColorWheelPulse;
	public PulseObject m_HorizontalTrayPulse;
	public PulseObject m_ScaleSliderPulse;

	private SubjectItemManager m_ItemManager;
	private NailPatternsLayer m_NailLayer;
	/// <summary>
	/// Decides what the slider drives: scale for PATTERN, Y offset for TIP. OpenView seeds it from
	/// the layer and tray taps change it.
	/// </summary>
	private GameEnums.ePatternType m_CurrentPatternType;

	/// <summary>
	/// Ticked only from Update while the game is not paused, so a pause freezes its countdown.
	/// </summary>
	private Timer m_VOTimer;

	#endregion

	#region Initialization Functions

	protected override void Start()
	{
		base.Start();

		// Forms a chain: the item manager observes the draggable tray and this view observes the
		// item manager, so tray touches reach OnNotify as ItemContainer arguments.
		m_ItemManager = GetComponentInChildren<SubjectItemManager>();
		if(m_ItemManager != null)
		{
			m_ItemManager.RegisterObserver(this);
		}


		if(m_DraggableScrollController != null && m_ItemManager != null)
		{
			m_DraggableScrollController.RegisterObserver(m_ItemManager);
		}

		// Built but not started here. Only the free-style intro VO starts it, through its
		// completion callback, and when it finishes it plays the instruction sequence.
		m_VOTimer = new Timer(5,false);
		m_VOTimer.m_OnDone += PlayPatternInstructionsVOSequence;

		int index;
		// Uses the layer's saved color if it has one, otherwise the mode-aware default from
		// GetDefaultColorID.
		if(m_NailLayer != null && !string.IsNullOrEmpty(m_NailLayer.m_ColorId))
		{
			index = m_PaletteScrollController.GetItemIndexByItemId(m_NailLayer.m_ColorId);
		}
		else
		{
			string id = GetDefaultColorID();
			index = m_PaletteScrollController.GetItemIndexByItemId(id);
		}
		// Applies the color to the layer and tray previews without moving the wheel. The index
		// comes from the palette lookup but is read from m_InitialScrollData.
		OnColorSelected(m_PaletteScrollController.m_InitialScrollData.m_ComponentList[index] as ColorScrollDataItem);


	}

	protected override void Update() 
	{
		base.Update();
		
		// Returns before ticking the VO timer, so instructions never fire while paused.
		if(PauseManager.Instance.IsPaused == true)
			return;
		
	
		//playing screen VO
		if(m_VOTimer != null)
			m_VOTimer.Update();
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();


		// Detaches the callback so the timer cannot call back into a destroyed view.
		if(m_VOTimer != null)
			m_VOTimer.m_OnDone -= PlayPatternInstructionsVOSequence;
	}

	#endregion



	#region Notify Functions

	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);

		if(subject is UISlider)
		{
			// The ratio is copied on every slider notification, so scale or offset follows the
			// drag live.
			m_NailLayer.SliderRatio = m_Slider.Ratio;

			// Progress is checked only when the touch ends, once per release rather than on every
			// move.
			if(args is TouchableComponent.TouchableComponentState && (TouchableComponent.TouchableComponentState)args == TouchableComponent.TouchableComponentState.TouchEnded)
			{
				m_NailLayer.CheckProgress();
			}

			if(m_CurrentPatternType == GameEnums.ePatternType.PATTERN)
			{
				m_NailLayer.UpdateScale();
			}
			else if(m_CurrentPatternType == GameEnums.ePatternType.TIP)
			{
				m_NailLayer.UpdateYOffset();
			}

			m_IsInactive = false;
		}
		else if(subject is CircularScrollItemController && (subject as CircularScrollItemController) == m_PaletteScrollController)
		{
			// Both a snap and a direct selection recolor the nail. Only a snap passes notify =
			// true to UpdateColor, so a selection updates silently.
			if(args is BaseItemController.eNotifyState && ((BaseItemController.eNotifyState)args == BaseItemController.eNotifyState.ITEM_SNAPPED || (BaseItemController.eNotifyState)args == BaseItemController.eNotifyState.ITEM_SELECTED))
			{
				ColorScrollDataItem colorScrollData = m_PaletteScrollController.GetSelectedComponent() as ColorScrollDataItem;
				OnColorSelected(colorScrollData, (BaseItemController.eNotifyState)args == BaseItemController.eNotifyState.ITEM_SNAPPED);
			}

			m_IsInactive = false;
		}
		else if(args != null && args is ItemContainer)
		{
			ItemContainer itemContainer = args as ItemContainer;

			// Only unlocked items react, and only when the touch ends as a tap or a drag.
			if(LockableItem.IsItemUnlocked(itemContainer.m_ItemId) && itemContainer.TouchState == ItemContainer.TouchStates.TouchEnd)
			{
				if(itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchTap || itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchDrag)
				{
					// A pattern type outside PATTERN and TIP leaves m_CurrentPatternType at its
					// previous value.
					switch((itemContainer.ScrollDataItem as PatternScrollDataItem).m_PatternType)
					{
						case PatternScrollDataItem.ePatternType.PATTERN:
							m_CurrentPatternType = GameEnums.ePatternType.PATTERN;
							break;
						case PatternScrollDataItem.ePatternType.TIP:
							m_CurrentPatternType = GameEnums.ePatternType.TIP;
							break;
					}
					// The last argument is true only while the color wheel is not scrolling.
					m_NailLayer.UpdatePatternTexture(itemContainer.ScrollDataItem.ItemId, m_CurrentPatternType, !m_PaletteScrollController.IsScrolling);


					// The empty pattern has nothing to scale or offset, so those updates are
					// skipped.
					if(!itemContainer.ScrollDataItem.ItemId.Equals(EMPTY_NAIL_ID))
					{
						if(m_CurrentPatternType == GameEnums.ePatternType.PATTERN)
						{
							m_NailLayer.UpdateScale();
						}
						else if(m_CurrentPatternType == GameEnums.ePatternType.TIP)
						{
							m_NailLayer.UpdateYOffset();
						}
					}
				}
			}

			m_IsInactive = false;
		}
	}

	#endregion
	

	#region External Functions
	public override void OpenView(Dictionary<string, object> parameters = null)
	{
		base.OpenView(parameters);
		
		// Binds the view to the nail selected on the hand. Later handlers assume this layer is
		// set.
		m_NailLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailPatternLayer;
		m_CurrentPatternType = m_NailLayer.m_PatternType;
		// First time means the layer has never been modified. The flag is set at the end of this
		// method, so later openings of the same nail skip the intro scroll.
		m_IsFirstTimeActivity = !m_NailLayer.m_IsModified;
		m_Slider.Ratio = m_NailLayer.SliderRatio;

		int index;
		if(!string.IsNullOrEmpty(m_NailLayer.m_ColorId))
		{
			index = m_PaletteScrollController.GetItemIndexByItemId(m_NailLayer.m_ColorId);
		}
		else
		{
			string id = GetDefaultColorID();
			index = m_PaletteScrollController.GetItemIndexByItemId(id);
		}

		if(m_IsFirstTimeActivity == true)
		{
			// On first use the wheel starts six items before the target, wrapped by the list
			// count; for example, index 8 of 10 snaps to item 2. OnViewOpened then scrolls from
			// there using the same offset of 6.
			m_PaletteScrollController.SnapToItem(GenericFunctions.Modulo(index - 6, m_PaletteScrollController.ScrollData.m_ComponentList.Count));
		}
		else
		{
			m_PaletteScrollController.SnapToItem(index);
		}

		OnColorSelected(m_PaletteScrollController.m_InitialScrollData.m_ComponentList[index] as ColorScrollDataItem);


		int pattern_index;
		if(m_NailLayer != null && !string.IsNullOrEmpty(m_NailLayer.m_PatternId))
		{
			pattern_index = m_DraggableScrollController.GetItemIndexByItemId(m_NailLayer.m_PatternId);
		}
		else
		{
			string id = ConfigurationManager.Instance.GetStringValue("DefaultNailPatternID", DEFAULT_PATTERN_ID);
			pattern_index = m_DraggableScrollController.GetItemIndexByItemId(id);
		}

		if(m_IsFirstTimeActivity == true)
		{
			// Same six-item lead for the pattern tray. The wrap count comes from
			// m_InitialScrollData here, whereas the palette uses ScrollData.
			m_DraggableScrollController.SnapToItem(GenericFunctions.Modulo(pattern_index - 6, m_DraggableScrollController.m_InitialScrollData.m_ComponentList.Count));
		}
		else
		{
			m_DraggableScrollController.SnapToItem(pattern_index);
		}


		// Marks the view inactive until the first interaction or focus gain clears the flag.
		m_IsInactive = true;

		// In Match This, when the current nail already meets the pattern/tip requirement, the
		// no-pattern line plays instead of the intro.
		if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS && ChallengeManager.Instance.CurrentChallenge != null && ChallengeManager.Instance.CurrentChallenge.PatternTipRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
		{
			PlayNoPatternVO();
		}
		else
		{
			PlayPatternIntroVO();
		}



		m_NailLayer.m_IsModified = true;
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		if(PersistantObjectManager.Instance.PreviewWindow != null)
		{
			// The progress icon is reset for TIP or PATTERNS, depending on the layer's saved
			// pattern type.
			GameEnums.eNailViewActivity activity = m_NailLayer.m_PatternType == GameEnums.ePatternType.TIP ? GameEnums.eNailViewActivity.TIP : GameEnums.eNailViewActivity.PATTERNS;
			PersistantObjectManager.Instance.PreviewWindow.ResetProgressIconState(activity);

			if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				// The payoff popup shows once per nail type. It is saved as played before the
				// popup is triggered, so reopening the view does not repeat it.
				if(ChallengeManager.Instance.CheckActivityRequirementsMet(GameEnums.eNailViewActivity.PATTERNS, PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType) == true && ChallengeManager.Instance.HasActivityPayoffPlayed(PersistantObjectManager.Instance.HandController.CurrentNailType,  GameEnums.eNailViewActivity.PATTERNS) == false)
				{
					ChallengeManager.Instance.SaveActivityPayoff(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.PATTERNS, true);
					
					Dictionary<string, object> parameters = new Dictionary<string, object>();
					parameters.Add(StepPayoffPopup.ICON_PARAMETER_NAME, new StepPayoffPopup.IconData(string.Empty, GameEnums.eNailViewActivity.PATTERNS));
					FlowManager.Instance.TriggerAction("GO_TO_STEP_PAYOFF_POPUP", parameters, null, UnityEngine.SceneManagement.LoadSceneMode.Additive);
				}
				
				PersistantObjectManager.Instance.PreviewWindow.ChangeNailMode(GameEnums.eNailViewActivity.PATTERNS);
			}
		}

		// Indices are looked up again from the layer ids, which OpenView's selections may have
		// just updated.
		int colorIndex = m_PaletteScrollController.GetItemIndexByItemId(m_NailLayer.m_ColorId);
		int patternIndex = m_DraggableScrollController.GetItemIndexByItemId(m_NailLayer.m_PatternId);

		if(m_IsFirstTimeActivity == true)
		{
			ScrollToFromIndex(colorIndex, 6, m_PaletteScrollController);
			ScrollToFromIndex(patternIndex, 6, null);
		}
	}

	protected override void OnFocusGain()
	{
		base.OnFocusGain();

		// Disables the next-button timer and restarts the rest, so reminders count from the moment
		// focus returns.
		EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, false);
	
		ResetAllInactivityTimers();
		m_IsInactive = false; 
	}

	#endregion
	
	#region Interaction/Inactivity Functions

	protected override void InactivityBehaviour(string timerName)
	{
		// The reminder runs only when no other VO is playing.
		if(timerName.Equals(InactivityTimerName.VO_NAIL))
		{
			if(VOController.Instance.IsVOPlaying == false)
			{
				PlayTrayReminderVOSequence();
			}
		}
		else if(timerName.Equals(InactivityTimerName.COLOR_WHEEL_PULSE))
		{
			// The pulse timers act only in Match This. Each is reset whether or not it pulses, so
			// the check repeats while the player stays idle.
			if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				if(ChallengeManager.Instance.CheckPatternRequirement(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailPatternLayer.m_ColorId, PersistantObjectManager.Instance.HandController.CurrentNailType) == false)
				{
					m_ColorWheelPulse.StartPulse();
				}
				
				ResetInactivityTimer(InactivityTimerName.COLOR_WHEEL_PULSE);
			}
		}
		else if(timerName.Equals(InactivityTimerName.HORIZONTAL_TRAY_PULSE))
		{
			if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				// The tray pulses only when the pattern id satisfies neither the PATTERNS nor the
				// TIP requirement.
				if(ChallengeManager.Instance.CheckRequirement(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailPatternLayer.m_PatternId, GameEnums.eNailViewActivity.PATTERNS, PersistantObjectManager.Instance.HandController.CurrentNailType) == false
					&& ChallengeManager.Instance.CheckRequirement(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailPatternLayer.m_PatternId, GameEnums.eNailViewActivity.TIP, PersistantObjectManager.Instance.HandController.CurrentNailType) == false)
				{
					m_HorizontalTrayPulse.StartPulse();
				}
				
				ResetInactivityTimer(InactivityTimerName.HORIZONTAL_TRAY_PULSE);
			}
		}
		else if(timerName.Equals(InactivityTimerName.SCALE_SLIDER_PULSE) && PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
		{
			if(ChallengeManager.Instance.CheckPatternRequirement(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailPatternLayer.SliderRatio, PersistantObjectManager.Instance.HandController.CurrentNailType) == false)
			{
				m_ScaleSliderPulse.StartPulse();
			}
			
			ResetInactivityTimer(InactivityTimerName.SCALE_SLIDER_PULSE);
		}
	}

	/// <summary>
	/// Touching a control restarts only its own pulse timer, so pulses are delayed for the control
	/// in use.
	/// </summary>
	protected override void OnNotifyInactivityBehaviour(ISubject subject, object args)
	{
		if(subject is CircularScrollItemController)
		{
			ResetInactivityTimer(InactivityTimerName.COLOR_WHEEL_PULSE);
		}
		else if(subject is CustomDraggableItemController)
		{
			ResetInactivityTimer(InactivityTimerName.HORIZONTAL_TRAY_PULSE);
		}
		else if(subject is UISlider)
		{
			ResetInactivityTimer(InactivityTimerName.SCALE_SLIDER_PULSE);
		}
	}

	#endregion
	
	#region Helper Functions
	private void OnColorSelected(ColorScrollDataItem colorScrollDataItem, bool notify = true)
	{
		if(m_NailLayer != null)
		{
			// The layer is updated first. The tray previews below are recolored even when no layer
			// is bound.
			m_NailLayer.UpdateColor(colorScrollDataItem.ItemId, notify);
		}
		
		// Passing true includes inactive children, so every tray preview, including hidden ones,
		// takes the new color.
		PatternScrollDataItem[] patternScrollDataItems = m_DraggableScrollController.ScrollData.GetComponentsInChildren<PatternScrollDataItem>(true);
		
		foreach(PatternScrollDataItem patternScrollDataItem in patternScrollDataItems)
		{
			if(!patternScrollDataItem.ItemId.Equals(EMPTY_NAIL_ID))
			{
				// A white main color gets gray as its second color. Otherwise both colors of the
				// preview would be white.
				if(colorScrollDataItem.m_MainColor == Color.white)
				{
					patternScrollDataItem.SetColorPattern(colorScrollDataItem.m_MainColor, Color.gray);
				}
				else
				{
					patternScrollDataItem.SetColorPattern(colorScrollDataItem.m_MainColor, Color.white);
				}
			}
		}
	}

	private void PlayPatternIntroVO()
	{
		// Each intro plays at most once per session, tracked in Single_Session_VOs. Only the
		// free-style path passes m_VOTimer.Start as the completion callback, so only that path
		// leads to the timed instructions.
		if(ChallengeManager.Instance.CurrentChallenge == null || ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE)
		{
			if(VOConstants.Single_Session_VOs["DesignFlow_NailView_PatternPhase_Intro"] == false)
			{
				VOConstants.Single_Session_VOs["DesignFlow_NailView_PatternPhase_Intro"] = true;
				VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PatternPhase_Intro", false, true, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, 0), m_VOTimer.Start);
			}
		}
		else
		{
			switch(ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode)
			{
				case GameEnums.eActivityId.MATCH_THIS:
					if(VOConstants.Single_Session_VOs["MatchThis_NailView_PatternPhase"] == false)
					{
						VOConstants.Single_Session_VOs["MatchThis_NailView_PatternPhase"] = true;
						VOController.Instance.PlayVO(new VOController.sVOInfo("MatchThis_NailView_PatternPhase", false, true, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, 0), null);
					}
				break;
				
				// Style That plays no intro, but the VO_NAIL timer below is still enabled.
				case GameEnums.eActivityId.STYLE_THAT:
				break;
			}
		}
		
		EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
	}

	private void PlayPatternInstructionsVOSequence()
	{
		VOController.Instance.PlayVOSequence(VOConstants.DesignFlow_NailView_PatternPhase_InstructionsAll, false, true, DELAY_BETWEEN_VOS, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, null);
	}

	private void PlayTrayReminderVOSequence()
	{
		// Match This uses its own inactivity sequence with 15 as the delay.
		if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
		{
			VOController.Instance.PlayVOSequence(VOConstants.MatchThis_PatternInactivitySequence, false, false, 15, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, null);
		}
		else
		{
			// Sets the shared VO delay before queuing the reminder and the first instruction clip.
			VOController.Instance.DelayBetweenVOs = 15;
			
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_TrayReminder", false, false, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, 0), null);
			
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PatternPhase_Instructions01", true, false, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, 0), null);
		}
	}

	private void PlayNoPatternVO()
	{
		VOController.Instance.PlayVO(new VOController.sVOInfo("MatchThis_NailView_PatternPhase_NoPattern", false, true, 0, (string VOPath) => { ResetInactivityTimer(InactivityTimerName.VO_NAIL); }, 0), null);
	}

	private string GetDefaultColorID()
	{
		// The configured default color, or "Pink" if none is set.
		string colorIdToUse = ConfigurationManager.Instance.GetStringValue("DefaultNailPatternColorID", "Pink");

		// In Match This, if the default already satisfies the requirement, this walks the palette
		// to the first color that does not. If every color satisfies it, the last id in the list
		// is kept; an empty list keeps the default.
		if(PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS && ChallengeManager.Instance.CurrentChallenge.CheckPatternTipRequirement(colorIdToUse, PersistantObjectManager.Instance.HandController.CurrentNailType) == true)
		{
			for(int i = 0 ;  i < m_PaletteScrollController.ScrollData.m_ComponentList.Count; ++i)
			{
				colorIdToUse = m_PaletteScrollController.ScrollData.m_ComponentList[i].ItemId;
				if(ChallengeManager.Instance.CurrentChallenge.CheckPatternTipRequirement(colorIdToUse, PersistantObjectManager.Instance.HandController.CurrentNailType) == false)
				{
					break;
				}
			}
		}

		return colorIdToUse;
	}


	#endregion
}
