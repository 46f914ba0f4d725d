/*
 * Drives the hand screen where the player picks a nail to decorate and cycles the background, skin
 * tone and nail shape. Start makes sure a model hand is loaded, then restores the saved
 * background, shape and skin tone. OnNotify handles button presses: it writes each new choice to
 * SaveManager or to hand data, and sends nail taps on to a decoration activity. OpenView and
 * OnViewOpened choose voice-overs, timers, ads and nail button placement from how many nails are
 * still unmodified, and OnViewClosed reports the final choices to Telemetry. InactivityBehaviour
 * responds to the base class's named idle timers with glow hints, a finalize pulse and voice
 * prompts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HandNailSelectionView : HandView
{
	/// <summary>
	/// On 4:3 screens Start looks this name up in m_BackgroundMaterialPaths and overwrites that
	/// entry with the iPad name, so the array is expected to contain it.
	/// </summary>
	private const string TWIN_STAR_BACKGROUND_INDEX = "Background2";
	private const string TWIN_STAR_IPAD_BACKGROUND_STRING = "Background2iPad";

	public UIButton[] m_NailButtons;
	public Animation[] m_NailGlowHints;
	public PulseObject m_FinalizePulseHint;

	/// <summary>
	/// Resource names under Materials/Background/, indexed by m_BackgroundMaterialIndex; Start can
	/// rewrite one entry, so the array itself is changed in place.
	/// </summary>
	public string[] m_BackgroundMaterialPaths = null;
	public UIButton m_BackgroundButton;
	public UIButton m_SkinToneButton;
	public UIButton m_NailShapeButton;

	public OkButton m_HomeOKButton;
	public string m_MatchThisHomeActionKey;
	public string m_StyleThatHomeActionKey;
	public string m_FreeStyleHomeActionKey;

	/// <summary>
	/// Background scales used only on 4:3 screens: SMALL for the iPad twin-star material, BIG for
	/// every other material once the player cycles backgrounds.
	/// </summary>
	private Vector3 BIG_BACKGROUND_SCALE = new Vector3(1466, 768, 1);
	private Vector3 SMALL_BACKGROUND_SCALE = new Vector3(1124, 768, 1);

    /// <summary>
    /// Positions into m_BackgroundMaterialPaths, GameConstants.SKIN_COLORS and
    /// GameConstants.NAIL_SHAPES; the Increment methods keep them in range by wrapping.
    /// </summary>
    private int m_BackgroundMaterialIndex;
    private int m_SkinToneIndex;
    private int m_NailShapeIndex;

    /// <summary>
    /// Set when the player cycles the matching option in this view; OnViewClosed reads them to
    /// decide which choices to report.
    /// </summary>
    private bool m_HasBackgroundChanged;
    private bool m_HasSkinToneChanged;
    private bool m_HasNailShapeChanged;

	/// <summary>
	/// Value passed to SetNewTime each time the NAIL timer fires, so glow hints keep repeating
	/// while the player stays idle.
	/// </summary>
	private float m_NailPulseHintTimer = 5;

	/// <summary>
	/// Parent of the glow hints; it is hidden when the view closes so no hint stays visible.
	/// </summary>
	[SerializeField] GameObject m_GlowHintContainer;

    protected override void Start()
    {
        base.Start();

		// Controllers must exist before HandController is read below.
		PersistantObjectManager.Instance.LoadControllers();

		// A missing hand or a child hand is replaced by the model hand, zoomed instantly with
		// duration 0 and shown with its nails.
		if (PersistantObjectManager.Instance.HandController.HandInstance == null
			|| PersistantObjectManager.Instance.HandMode == GameEnums.eHandType.CHILD
			|| PersistantObjectManager.Instance.HandController.HandData.HandType == GameEnums.eHandType.CHILD)
		{
			PersistantObjectManager.Instance.HandMode = GameEnums.eHandType.MODEL;
			PersistantObjectManager.Instance.HandController.LoadHand(PersistantObjectManager.Instance.HandMode);
			PersistantObjectManager.Instance.HandController.ZoomOnHand(0, null, null, true);
			PersistantObjectManager.Instance.HandController.ShowNails(true);
		}
		PersistantObjectManager.Instance.HandController.ShowHand(true);

		PersistantObjectManager.Instance.LoadGameUI();
		// Start hides the preview window; OpenView shows it again in Match This mode.
		PersistantObjectManager.Instance.ShowPreviewWindow(false);

        // Set initial background

		m_BackgroundMaterialIndex = SaveManager.Instance.MaterialIndex;

		// On 4:3 screens the twin-star entry is renamed to its iPad material. When that is the
		// saved background, the smaller scale is applied before the material loads.
		if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPad_4_3)
		{
			m_BackgroundMaterialPaths[Array.IndexOf(m_BackgroundMaterialPaths, TWIN_STAR_BACKGROUND_INDEX)] = 
				TWIN_STAR_IPAD_BACKGROUND_STRING;

			if (m_BackgroundMaterialIndex == Array.IndexOf(m_BackgroundMaterialPaths, TWIN_STAR_IPAD_BACKGROUND_STRING))
				PersistantObjectManager.Instance.Background.gameObject.transform.localScale = SMALL_BACKGROUND_SCALE;
		}

		// The path is built from the entry at the saved index, so that index must lie within the
		// array.
		PersistantObjectManager.Instance.SetBackground(Resources.Load("Materials/Background/" + m_BackgroundMaterialPaths[m_BackgroundMaterialIndex]) as Material);

		// Set initial shape
		m_NailShapeIndex = GetNailShapeIndexFromID(PersistantObjectManager.Instance.HandController.HandData.ShapeID);
		// The shape index comes from the hand's saved ShapeID, falling back to 0 when no entry
		// matches, and is applied to all nails so they start out alike.
		PersistantObjectManager.Instance.HandController.SetShapeOnAllNails(GameConstants.NAIL_SHAPES[m_NailShapeIndex]);

		// Set initial skintone
		if (PersistantObjectManager.Instance.HandMode == GameEnums.eHandType.MODEL)
		{
			// Skin tone is restored only for the model hand; the Match This preview is then
			// refreshed so it shows the same tone.
			m_SkinToneIndex = SaveManager.Instance.SkinToneIndex;
			PersistantObjectManager.Instance.HandController.HandInstance.SetModelHandSkinTone(m_SkinToneIndex);

			if (PersistantObjectManager.Instance.PreviewWindow != null && 
				PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				(PersistantObjectManager.Instance.PreviewWindow as MatchThisPreviewWindow).UpdatePreviewWindow();
			}
		}
		else
		{
			// For other hand types the background and skin tone buttons are hidden, which leaves
			// only nail shape cycling.
			m_BackgroundButton.gameObject.SetActive(false);
			m_SkinToneButton.gameObject.SetActive(false);
		}
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Each check below runs in turn on the same notification, and every UIButton notification
        // ends with the idle timers reset.
        if (subject is UIButton)
        {
            // Check if background button
			if (m_BackgroundButton.IsFired(subject, args))
            {
                // The index is advanced and wrapped before it is used, then saved so Start
                // restores this background next time.
                IncrementBackgroundMaterialIndex();

				PersistantObjectManager.Instance.SetBackground(Resources.Load("Materials/Background/" + m_BackgroundMaterialPaths[m_BackgroundMaterialIndex]) as Material);
				SaveManager.Instance.MaterialIndex = m_BackgroundMaterialIndex;

                m_HasBackgroundChanged = true;
            }

            // Check if skintone button
			if (m_SkinToneButton.IsFired(subject, args))
            {
                // Cycles through SKIN_COLORS, applies the tone to the model hand and saves it,
                // then refreshes the Match This preview to match.
                IncrementSkinToneIndex();

				PersistantObjectManager.Instance.HandController.HandInstance.SetModelHandSkinTone(m_SkinToneIndex);
				SaveManager.Instance.SkinToneIndex = m_SkinToneIndex;

				if (PersistantObjectManager.Instance.PreviewWindow != null && 
					PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
					(PersistantObjectManager.Instance.PreviewWindow as MatchThisPreviewWindow).UpdatePreviewWindow();

				m_HasSkinToneChanged = true;
            }

            // Check if nail shape button
			if (m_NailShapeButton.IsFired(subject, args))
            {
                // Shape changes go into hand data and are saved right away, while background and
                // skin tone are stored through SaveManager.
                IncrementNailShapeIndex();

				PersistantObjectManager.Instance.HandController.SetShapeOnAllNails(GameConstants.NAIL_SHAPES[m_NailShapeIndex]);
				PersistantObjectManager.Instance.HandController.HandData.Save();

                m_HasNailShapeChanged = true;
            }

            // Check if ok button
			if (m_HomeOKButton.IsFired(subject, args))
			{
				// The OK button's action key is set here for each game mode; in any other mode it
				// keeps its previous key.
				switch (PersistantObjectManager.Instance.GameMode)
				{
					case GameEnums.eActivityId.FREE_STYLE :
						m_HomeOKButton.m_ActionKey = m_FreeStyleHomeActionKey;
						break;
					case GameEnums.eActivityId.MATCH_THIS :
						m_HomeOKButton.m_ActionKey = m_MatchThisHomeActionKey;
						break;
					case GameEnums.eActivityId.STYLE_THAT :
						m_HomeOKButton.m_ActionKey = m_StyleThatHomeActionKey;
						break;
				}
			}

			// Any button notification counts as activity and restarts the idle timers.
			ResetAllInactivityTimers();

            // Nail button i selects nail index i on the hand controller.
            if ((subject as UIButton).IsFired(subject, args))
            {
                // Check nail buttons
                if (m_NailButtons != null)
                {
                    for (int i = 0; i < m_NailButtons.Length; i++)
                    {
                        if (subject.Equals(m_NailButtons[i]))
                        {
							PersistantObjectManager.Instance.HandController.CurrentNailIndex = i;

							// Flags a first-time edit when the nail has not been modified yet.
							PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsFirstTimeModified = !PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsModified;


							Telemetry.MainMenuTimer_Nail_Start();

							// In Match This the player is sent to the first activity whose
							// challenge requirements this nail still lacks, checked in the order
							// polish, patterns, character, stickers; when all are met, no action
							// fires. Other modes always start at polish.
							if( PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
							{
								string nextActivityKey = string.Empty;

								Dictionary<string, object> parameters = new Dictionary<string, object>();

								parameters.Add("NextButtonParameter", string.Empty);

								if (!ChallengeManager.Instance.CheckActivityRequirementsMet(
									GameEnums.eNailViewActivity.POLISH, 
                                    PersistantObjectManager.Instance.HandController.NailInstance, 
                                    PersistantObjectManager.Instance.HandController.CurrentNailType))
								{
									nextActivityKey = "GO_TO_NAIL_POLISH_MODE";

								}
								else if (!ChallengeManager.Instance.CheckActivityRequirementsMet(
									GameEnums.eNailViewActivity.PATTERNS,
                                    PersistantObjectManager.Instance.HandController.NailInstance, 
                                    PersistantObjectManager.Instance.HandController.CurrentNailType))
								{
									nextActivityKey = "GO_TO_NAIL_PATTERN_MODE"; 

								}
								else if (!ChallengeManager.Instance.CheckActivityRequirementsMet(
									GameEnums.eNailViewActivity.CHARACTER, 
                                    PersistantObjectManager.Instance.HandController.NailInstance, 
                                    PersistantObjectManager.Instance.HandController.CurrentNailType))
								{
									nextActivityKey = "GO_TO_NAIL_CHARACTER_MODE";

								}
								else if (!ChallengeManager.Instance.CheckActivityRequirementsMet(GameEnums.eNailViewActivity.STICKERS,
                                     PersistantObjectManager.Instance.HandController.NailInstance, 
                                     PersistantObjectManager.Instance.HandController.CurrentNailType))
								{
									nextActivityKey = "GO_TO_NAIL_STICKER_MODE";

								}

								if (!string.IsNullOrEmpty(nextActivityKey))
								{
									FlowManager.Instance.TriggerAction(nextActivityKey, parameters);
								}
							}
							else
							{
								FlowManager.Instance.TriggerAction("GO_TO_NAIL_POLISH_MODE");
							}
                        }
                    }
                }
            }
        }
    }

    public override void OpenView(Dictionary<string, object> parameters)
    {
        base.OpenView(parameters);

		// When all nails are modified, finish audio plays in Free Style. When 1 to 4 are still
		// unmodified, a payoff VO plays and VO_NAIL is armed. Any other count, such as 5 or more,
		// starts the hand timer with the intro VOs.
		if (PersistantObjectManager.Instance.HandController.AreAllNailsModified)
		{
			// Finger VO start again when all nails are are modified
			Telemetry.MainMenuTimer_Hand_End();

			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.FREE_STYLE) // Free Style
			{
				PlayFinishVO();
				AudioManager.Instance.PlayJingle("Audio/SFX/NorleRia_Nails_Jingle_InGame_CameraFinal");
			}
		}
		else if (PersistantObjectManager.Instance.HandController.AllUnmodifiedNails.Count > 0 && 
			PersistantObjectManager.Instance.HandController.AllUnmodifiedNails.Count < 5)
		{
			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.FREE_STYLE) // Free Style
			{
				PlayRandomFingerPayoffVO();
			}

			EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
		}
		else
		{
			Telemetry.MainMenuTimer_Hand_Start();

			PlayBGSkinToneNailShapeVOs();
		}

		// Reopens the preview window that Start hid, and only in Match This.
		if (PersistantObjectManager.Instance.PreviewWindow != null && PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
		{
			PersistantObjectManager.Instance.ShowPreviewWindow();
		}
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        if (m_NailButtons != null)
        {
            for (int i = 0; i < m_NailButtons.Length; i++)
            {
                // In Match This, buttons for nails that already meet the challenge are hidden so
                // only unfinished nails can be picked; every button, shown or hidden, is moved and
                // turned to sit on its nail.
                if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
                {
                    m_NailButtons[i].gameObject.SetActive( 
                        !ChallengeManager.Instance.CurrentChallenge.CheckNailRequirementsMet(
                            PersistantObjectManager.Instance.HandController.NailInstance, 
                            PersistantObjectManager.Instance.HandController.NailTypeFromIndex(i)));
                }

                Nail nail = PersistantObjectManager.Instance.HandController.NailInstance[PersistantObjectManager.Instance.HandController.NailTypeFromIndex(i)];
                m_NailButtons[i].transform.position = nail.CenterPosition;
                m_NailButtons[i].transform.rotation = nail.transform.rotation;
            }
        }

        // LOAD_POPUP in the view parameters sends the player straight to photo or model selection,
        // passing the current challenge's completion state when a challenge exists.
        if (m_Parameters.ContainsKey("LOAD_POPUP"))
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            if (ChallengeManager.Instance.CurrentChallenge != null)
            {
                parameters.Add("PREVIOUS_STATE", ChallengeManager.Instance.CurrentChallenge.CompletionState);
            }

            FlowManager.Instance.TriggerAction("GO_TO_PHOTO_OR_MODEL_SELECTION", parameters);
        }
		else
		{
			// With fewer than 5 nails unmodified, the loop is saved as completed and an
			// interstitial ad is requested each time the view opens.
			var unmodifiedNails = PersistantObjectManager.Instance.HandController.AllUnmodifiedNails.Count;
			if( unmodifiedNails < 5)
			{
				SaveManager.Instance.Save( "FREE_LOOP_COMPLETED", true );

				Landano.Advertisements.AdvertisementHelper.ShowInterstitial( "Activity", 0, string.Empty );
			}
		}
	}

	protected override void OnViewClosed()
	{
		base.OnViewClosed();

		// True when at least 5 nails are still unmodified; in that case all three choices are
		// reported even if unchanged, otherwise only the ones changed in this view.
		var hasCompletedActivity = PersistantObjectManager.Instance.HandController.AllUnmodifiedNails.Count >= 5;

		if (hasCompletedActivity || m_HasBackgroundChanged)
		{
			// Each choice goes to a main menu event plus a mode event: the Match This event, or
			// the Free Style event for every other mode.
			Telemetry.MainMenuBackground_Select(m_BackgroundMaterialIndex.ToString());

			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				Telemetry.MatchThismatchthis_Background_Select(m_BackgroundMaterialIndex.ToString());
			}
			else
			{
				Telemetry.FreeStylefreestyle_Background_Select(m_BackgroundMaterialIndex.ToString());
			}
		}

		if (hasCompletedActivity || m_HasSkinToneChanged)
		{
			Telemetry.MainMenuHand_Colour(m_SkinToneIndex.ToString());

			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				Telemetry.MatchThismatchthis_Hand_Colour(m_SkinToneIndex.ToString());
			}
			else
			{
				Telemetry.FreeStylefreestyle_Hand_Colour(m_SkinToneIndex.ToString());
			}
		}

		if (hasCompletedActivity || m_HasNailShapeChanged)
		{
			Telemetry.MainMenuNail_Type(GameConstants.NAIL_SHAPES[m_NailShapeIndex]);

			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
			{
				Telemetry.MatchThismatchthis_Nail_Type(GameConstants.NAIL_SHAPES[m_NailShapeIndex]);
			}
			else
			{
				Telemetry.FreeStylefreestyle_Nail_Type(GameConstants.NAIL_SHAPES[m_NailShapeIndex]);
			}
		}

		if (m_GlowHintContainer != null) m_GlowHintContainer.SetActive(false);

		// In-game content is unloaded only when GenericFunctions has set its flag.
		if (GenericFunctions.m_ShouldUnloadInGame)
		{
			GenericFunctions.UnloadInGame();
		}
	}

	protected override void InactivityBehaviour(string timerName)
    {
        base.InactivityBehaviour(timerName);

		// Once every nail is modified, only the finalize button pulse is handled and every other
		// timer is ignored.
		if (PersistantObjectManager.Instance.HandController.AreAllNailsModified)
		{
			if( timerName.Equals(InactivityTimerName.FINALIZE_BUTTON) && m_FinalizePulseHint != null )
			{
				m_FinalizePulseHint.StartPulse(0);
			}

			return;
		}

        // Check nail timer
		if (timerName.Equals(InactivityTimerName.NAIL))
        {
			// Reset nail timer for continuous glow hints
			SetNewTime(InactivityTimerName.NAIL, m_NailPulseHintTimer);

            // Glow all un-modified nails
			for (int i = 0; i < PersistantObjectManager.Instance.HandController.AllUnmodifiedNails.Count; i++)
            {
                // Glow hint i is placed on the i-th unmodified nail, not on nail i, so
                // m_NailGlowHints needs at least as many entries as there are unmodified nails;
                // null entries are skipped.
                if (m_NailGlowHints[i] != null)
                {
					m_NailGlowHints[i].gameObject.transform.position = PersistantObjectManager.Instance.HandController.AllUnmodifiedNails[i].CenterPosition;
                    m_NailGlowHints[i].Play();
				}
            }
        }

        // Check VO_NAIL timer
		if (timerName.Equals(InactivityTimerName.VO_NAIL))
        {
            // VO_NAIL is armed by OpenView and by PlayBGSkinToneNailShapeVOs.
            PlaySelectaNailVO();
        }
        
		if (timerName.Equals(InactivityTimerName.PREVIEW_WINDOW_PROMPT_VO))
		{
			PlayPreviewWindowVO();
		}
    }

    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // Regaining focus reopens the preview window in any game mode.
        PersistantObjectManager.Instance.ShowPreviewWindow();
    }

	/// <summary>
	/// Callback for the preview prompt VO: marks the prompt as played for the session and maximizes
	/// the preview unless it is already maximized.
	/// </summary>
	private void OpenPreviewWindow(string VOPath)
	{
		VOConstants.Single_Session_VOs["Challenge_PreviewImage_Prompt"] = true;

		PreviewWindow pw = PersistantObjectManager.Instance.PreviewWindow;
		if(!pw.IsWindowMaximized)
			pw.StartMaximizeSequence();
	}
	
	/// <summary>
	/// The 4:3 scale is chosen from the incremented value before the wrap below; for example, with
	/// 4 paths, index 3 becomes 4, is compared, and then wraps to 0.
	/// </summary>
	private void IncrementBackgroundMaterialIndex()
	{
		m_BackgroundMaterialIndex++;

		if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPad_4_3)
		{
			if (m_BackgroundMaterialIndex == Array.IndexOf(m_BackgroundMaterialPaths, TWIN_STAR_IPAD_BACKGROUND_STRING))
				PersistantObjectManager.Instance.Background.gameObject.transform.localScale = SMALL_BACKGROUND_SCALE;
			else
				PersistantObjectManager.Instance.Background.gameObject.transform.localScale = BIG_BACKGROUND_SCALE;
		}

		m_BackgroundMaterialIndex %= m_BackgroundMaterialPaths.Length;
	}
	
	/// <summary>
	/// Wraps round SKIN_COLORS: with N tones, index N-1 goes back to 0.
	/// </summary>
	private void IncrementSkinToneIndex()
	{
		m_SkinToneIndex++;
		m_SkinToneIndex %= GameConstants.SKIN_COLORS.Length;
    }
	
	/// <summary>
	/// Uses the same wrap over NAIL_SHAPES, so repeated presses cycle through every shape.
	/// </summary>
	private void IncrementNailShapeIndex()
	{
		m_NailShapeIndex++;
		m_NailShapeIndex %= GameConstants.NAIL_SHAPES.Length;
	}

    private void PlayBGSkinToneNailShapeVOs()
    {
		// Each intro VO plays once per session because its flag is set before it is queued, so
		// reopening the view skips it. Both VOs restart the idle timers when they end, and VO_NAIL
		// is armed afterwards.
		VOController.Instance.DelayBetweenVOs = 5;

		if (!VOConstants.Single_Session_VOs["DesignFlow_HandView_BKGSkinTone"])
		{
			VOConstants.Single_Session_VOs["DesignFlow_HandView_BKGSkinTone"] = true;
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_HandView_BKGSkinTone", false, true),
				new VOController.OnQueuedVOEnded(ResetAllInactivityTimers));
		}

		if (!VOConstants.Single_Session_VOs["DesignFlow_HandView_NailShape"])
		{
			VOConstants.Single_Session_VOs["DesignFlow_HandView_NailShape"] = true;
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_HandView_NailShape", true, false), 
				new VOController.OnQueuedVOEnded(ResetAllInactivityTimers));
		}

		EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
	}

	private void PlayPreviewWindowVO()
	{
		// Prompts only when a preview exists and the view is not redirecting for LOAD_POPUP. The
		// session flag is set in OpenPreviewWindow, so the prompt can queue again until that
		// callback runs.
		if (PersistantObjectManager.Instance.PreviewWindow != null && !m_Parameters.ContainsKey("LOAD_POPUP"))
		{
			PersistantObjectManager.Instance.ShowPreviewWindow(); //make sure its open!

			if (!VOConstants.Single_Session_VOs["Challenge_PreviewImage_Prompt"])
			{
				VOController.Instance.PlayVO(new VOController.sVOInfo("Challenge_PreviewImage_Prompt",
					false, false, 0, OpenPreviewWindow));
			}
		}
	}

	/// <summary>
	/// Played when VO_NAIL fires; the idle timers restart when it ends.
	/// </summary>
	private void PlaySelectaNailVO()
	{
		VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_HandView_SelectaNail", true, false),
			new VOController.OnQueuedVOEnded(ResetAllInactivityTimers));
    }

	private void PlayFinishVO()
    {
		// DelayBetweenVOs is set to 10 before both VOs are queued, and each VO restarts the idle
		// timers when it ends.
		VOController.Instance.DelayBetweenVOs = 10;

		VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_FreeStyle_FinishOption", false, true),
											new VOController.OnQueuedVOEnded(ResetAllInactivityTimers));
		VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_HandView_NailEditPrompt", true, false),
											new VOController.OnQueuedVOEnded(ResetAllInactivityTimers));
    }

	private void PlayRandomFingerPayoffVO()
	{
		VOController.Instance.PlayRandomVO(VOConstants.DesignFlow_HandView_FingerPayoffAll, false, true);
	}

    #region Utility

	/// <summary>
	/// Linear search by exact string match; an unknown ID logs and returns 0, which makes the first
	/// shape the fallback.
	/// </summary>
	private int GetNailShapeIndexFromID(string shapeID)
    {
		for (int i = 0; i < GameConstants.NAIL_SHAPES.Length; i++)
		{
			if (GameConstants.NAIL_SHAPES[i] == shapeID)
			{
				return i;
			}
		}

        // Else debug and return 0
        Debug.Log("Invalid shape index!");
		return 0;
    }

    #endregion
}
