/*
 * Switches m_NorleRiaEyes between happy, sad and neutral sprites as nail activities change, judged
 * by ChallengeManager requirement checks. UpdateFeedbackIcon first recomputes whether the whole
 * activity's requirements are met. Only when that status turns from unmet to met does it save the
 * payoff, clear the VO do-not-play queue, open the step payoff popup and possibly fill the canvas.
 * It then chooses positive, negative or no feedback from the kind of change. One Timer, advanced
 * in Update unless paused, holds each sprite and then calls OnFeedbackEnd; Awake must run before
 * any feedback call, since every feedback path uses that timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressFeedbackIcon : MonoBehaviour
{
    /// <summary>
    /// One reported change: item ID, owning activity, kind of change, and an optional value whose
    /// type depends on the kind: stringified for PATTERN_COLOR, converted to float for
    /// PATTERN_SCALE, cast to Transform for STICKER_MOVED.
    /// </summary>
    public class FeedbackData
    {
        public string m_ItemID = string.Empty;
        public GameEnums.eNailViewActivity m_NailActivity;
        public GameEnums.eNailActivityChange m_ActivityChanges;
        public object m_ChangeValue;

        public FeedbackData(string itemID, GameEnums.eNailViewActivity nailActivity, GameEnums.eNailActivityChange activityChanges, object changeValue = null)
        {
            m_ItemID = itemID;
            m_NailActivity = nailActivity;
            m_ActivityChanges = activityChanges;
            m_ChangeValue = changeValue;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // CONSTANTS

    private const float FEEDBACK_DISPLAY_DURATION = 3f;
    /// <summary>
    /// Neutral pause shown between two displays when new feedback arrives while the previous sprite
    /// is still being held.
    /// </summary>
    private const float BETWEEN_FEEDBACK_DISPLAY_DURATION = 0.25f;

    private const string HAPPY_SPRITE_NAME = "HKHappy";
    private const string SAD_SPRITE_NAME = "HKSad";
    private const string NEUTRAL_SPRITE_NAME = "HKNormal";

    ////////////////////////////////////////////////////////////////////////////////
    // PUBLIC MEMBERS

    public AlriLix m_NorleRiaEyes;

    ////////////////////////////////////////////////////////////////////////////////
    // PRIVATE MEMBERS

    // Timer used to revert to neutral icon
    private Timer m_Timer;

    // Determines if requirements for item is met.
    private bool m_RequirementsMet;

    //
    // Unity Methods
    //

    private void Awake()
    {
        // Created idle; the feedback methods set StartTime and m_OnDone themselves before each
        // Start.
        m_Timer = new Timer(FEEDBACK_DISPLAY_DURATION, false);
    }

    //
    // Methods
    //

    public void ResetState(GameEnums.eNailViewActivity nailActivity, HandController handController)
    {
        // Seeds m_RequirementsMet so the next UpdateFeedbackIcon can detect a first change from
        // unmet to met; the timer is left untouched.
        m_RequirementsMet = ChallengeManager.Instance.CheckActivityRequirementsMet(nailActivity,
            handController.NailInstance, handController.CurrentNailType);

        if(m_RequirementsMet)
        {
            m_NorleRiaEyes.SwitchSprite(HAPPY_SPRITE_NAME);
        }
        else
        {
            m_NorleRiaEyes.SwitchSprite(NEUTRAL_SPRITE_NAME);
        }
    }

    public void UpdateFeedbackIcon(FeedbackData feedbackData, GameEnums.eFingerType fingerType, HandController handController, bool playVOs = true)
    {
        // Kept so the payoff block below runs once, on the unmet-to-met change, and not on every
        // later update while the activity stays met.
        bool oldMeetRequirementStatus = m_RequirementsMet;

        m_RequirementsMet = ChallengeManager.Instance.CheckActivityRequirementsMet(feedbackData.m_NailActivity,
            handController.NailInstance, handController.CurrentNailType);

        // Save when overall activity is met for the first time
        if (m_RequirementsMet && oldMeetRequirementStatus != m_RequirementsMet)
        {
            // Next time show up this Step Payoff show reduced payoff amount
            ChallengeManager.Instance.SaveActivityPayoff(
                handController.CurrentNailType,
                feedbackData.m_NailActivity,
                true);

            // Prepare data for Step Payoffs popup
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(StepPayoffPopup.ICON_PARAMETER_NAME, new StepPayoffPopup.IconData(feedbackData.m_ItemID, feedbackData.m_NailActivity));

            // If the challenge won't move to the next activity, then
            // clear the do not play queue.
            VOController.Instance.ClearDoNotPlayVOQueue();

            // Go to Step Payoffs Popup
            FlowManager.Instance.TriggerAction("GO_TO_STEP_PAYOFF_POPUP", data);

            // Fill up canvases just in case kids are using 'eyedropper' shortcut
            if (feedbackData.m_NailActivity == GameEnums.eNailViewActivity.GLITTER || feedbackData.m_NailActivity == GameEnums.eNailViewActivity.POLISH)
            {
                // The glitter layer's canvas is cast; if it is not a GlitterCanvas, the fill step
                // is skipped.
                GlitterCanvas glitterCanvas = handController.CurrentNailInstance.m_NailGlitterLayer.m_Canvas as GlitterCanvas;

                if (glitterCanvas != null)
                {
                    // The canvas is filled only when its highest evaluation point value is below
                    // 1.5.
                    if (glitterCanvas.m_Evaluation.GetHighestPointValue().Value < 1.5f)
                    {
                        handController.FillCanvas(feedbackData.m_NailActivity);
                    }
                }
            }
        }

        // Based on activity, provide feedback
        switch (feedbackData.m_ActivityChanges)
        {
            // A matching item always gives happy feedback; a wrong item plays the bad sound,
            // optional VO and sad sprite only while the activity as a whole is unmet, so once met
            // a wrong pick changes nothing.
            case GameEnums.eNailActivityChange.ITEM_ID:
                // Item id requirement is met, follow it on, otherwise use persistence of it being met
                if (ChallengeManager.Instance.CheckRequirement(feedbackData.m_ItemID, feedbackData.m_NailActivity, fingerType))
                {
                    AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_CorrectSelection", false, 0f, 1f);   
                    PositiveFeedback();
                }
                else if (!m_RequirementsMet)
                {
                    AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_BadSelection", false, 0f, 1f);
                    if (playVOs)
                        PlayNegativeFeedbackVO(feedbackData);
                    NegativeFeedback();
                }
                break;

            // Shape changes give no feedback.
            case GameEnums.eNailActivityChange.NAIL_SHAPE:
                break;

            case GameEnums.eNailActivityChange.PATTERN_COLOR:
                // m_ChangeValue must be non-null here, since ToString is called on it.
                if (ChallengeManager.Instance.CheckPatternRequirement(feedbackData.m_ChangeValue.ToString(), fingerType))
                {
                    PositiveFeedback();
                }
                else
                {
                    NegativeFeedback();
                }
                break;

            case GameEnums.eNailActivityChange.PATTERN_SCALE:
                // Scale value is converted to float before the pattern check.
                if (ChallengeManager.Instance.CheckPatternRequirement(System.Convert.ToSingle(feedbackData.m_ChangeValue), fingerType))
                {
                    PositiveFeedback();
                }
                else
                {
                    NegativeFeedback();
                }
                break;

            // Checked in order: full coverage gives happy; an ERASE item ID ends any display
            // through OnFeedbackEnd; otherwise sad only when the selected item is itself wrong, so
            // a correct polish with incomplete coverage shows nothing new.
            case GameEnums.eNailActivityChange.POLISH_COVERAGE:
                // Polish requirement is met, follow it on, otherwise use persistence of it being met
                // Also check for polish erasing.  Don't play unless polish erasing or polish item ID is selected
                if (ChallengeManager.Instance.CheckPolishRequirement(handController.NailInstance, fingerType))
                {
                    PositiveFeedback();
                }
                else if (feedbackData.m_ItemID == TelraTia.Drawing.Canvas.eBrushMode.ERASE.ToString())
                {
                    OnFeedbackEnd();
                }
                else if (!ChallengeManager.Instance.CheckRequirement(feedbackData.m_ItemID, feedbackData.m_NailActivity, fingerType))
                {
                    NegativeFeedback();
                }
                break;

            case GameEnums.eNailActivityChange.STICKER_MOVED:
                // A value that is not a Transform becomes null and is passed to the checks as is.
                Transform checkTransform = feedbackData.m_ChangeValue as Transform;
                bool isStickerCorrect = false;
                // The check depends on the sticker manager's current activity; under any other
                // activity isStickerCorrect stays false and negative feedback follows.
                if(CustomStickerOnStageManager.Instance.NailViewActivity == GameEnums.eNailViewActivity.CHARACTER)
                {
                    isStickerCorrect = ChallengeManager.Instance.CheckCharacterRequirement(feedbackData.m_ItemID, checkTransform, fingerType);
                }
                else if (CustomStickerOnStageManager.Instance.NailViewActivity == GameEnums.eNailViewActivity.STICKERS)
                {
                    isStickerCorrect = ChallengeManager.Instance.CheckStickerRequirement(feedbackData.m_ItemID, checkTransform, fingerType);
                }
                if (isStickerCorrect)
                {
                    PositiveFeedback();
                }
                else
                {
                    NegativeFeedback();
                }
                break;

            case GameEnums.eNailActivityChange.STICKER_REMOVED:
                // Properly remove from feedback icon
                bool isCorrect = ChallengeManager.Instance.CheckRequirement(feedbackData.m_ItemID, feedbackData.m_NailActivity, fingerType);
                // Removing a correct item while the activity is unmet is sad; whenever the
                // activity is met the second test holds whatever isCorrect is, so it is happy;
                // removing a wrong item while unmet shows nothing.
                if (isCorrect && !m_RequirementsMet)
                {
                    NegativeFeedback();
                }
                else if (!isCorrect && m_RequirementsMet || isCorrect && m_RequirementsMet)
                {
                    PositiveFeedback();
                }
                break;
        }
    }

    public void Update()
    {
        // While paused the timer is not advanced, so the current sprite is held until play
        // resumes.
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }
        
        if (m_Timer != null)
        {
            m_Timer.Update();
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // PRIVATE METHODS

    private void CheckIDChange(string itemID, GameEnums.eNailViewActivity nailActivity, GameEnums.eFingerType fingerType)
    {
        // ID requirement is met, follow it on, otherwise use persistence of it being met.
        if (ChallengeManager.Instance.CheckRequirement(itemID, nailActivity, fingerType))
        {
            // Same decision as the ITEM_ID case, without the sound or VO.
            PositiveFeedback();
        }
        else if (!m_RequirementsMet)
        {
            NegativeFeedback();
        }
    }

    /// <summary>
    /// Clears the old callback before stopping so a pending end-of-display call is dropped, then
    /// rearms with OnFeedbackEnd using whatever StartTime the caller already set.
    /// </summary>
    private void RestartTimer()
    {
        // Restart timer.
        if (m_Timer.IsStarted)
        {
            m_Timer.m_OnDone = null;
            m_Timer.Stop();
        }

        m_Timer.m_OnDone = OnFeedbackEnd;
        m_Timer.Start();
    }

    private void PositiveFeedback()
    {
        // If it is still showing the feedback display, show neutral for a moment and then show positive.
        if (m_Timer.IsStarted)
        {
            // Example: a second positive result arriving 1s into a 3s display shows neutral, then
            // after 0.25s this method runs again as the timer's callback.
            NeutralFeedback();

            m_Timer.StartTime = BETWEEN_FEEDBACK_DISPLAY_DURATION;
            m_Timer.m_OnDone = PositiveFeedback;
            m_Timer.Start();
        }
        else
        {
            // StartTime is set before RestartTimer because RestartTimer starts with the current
            // StartTime.
            m_Timer.StartTime = FEEDBACK_DISPLAY_DURATION;
            RestartTimer();

            m_NorleRiaEyes.SwitchSprite(HAPPY_SPRITE_NAME);
        }
    }

    private void NegativeFeedback()
    {
        // If it is still showing the feedback display, show neutral for a moment and then show negative.
        if (m_Timer.IsStarted)
        {
            // Same as PositiveFeedback, with the sad sprite and NegativeFeedback as the delayed
            // callback.
            NeutralFeedback();

            m_Timer.StartTime = BETWEEN_FEEDBACK_DISPLAY_DURATION;
            m_Timer.m_OnDone = NegativeFeedback;
            m_Timer.Start();
        }
        else
        {
            m_Timer.StartTime = FEEDBACK_DISPLAY_DURATION;
            RestartTimer();

            m_NorleRiaEyes.SwitchSprite(SAD_SPRITE_NAME);
        }
    }

    private void NeutralFeedback()
    {
        // Stop the timer.
        if (m_Timer.IsStarted)
        {
            // Callback is cleared first so the interrupted display's end handler does not run
            // after neutral is forced.
            m_Timer.m_OnDone = null;
            m_Timer.Stop();
        }

        m_NorleRiaEyes.SwitchSprite(NEUTRAL_SPRITE_NAME);
    }

    // Should only show if kids aren't going to next activity anyway, this is the case when
    // specific ingredient challenge is not met.
    private void OnFeedbackEnd()
    {
        // While requirements are met the shown sprite is kept after the display time ends; only
        // unmet activities fall back to neutral.
        if (!m_RequirementsMet)
        {
            NeutralFeedback();
        }
    }

    private void PlayNegativeFeedbackVO(FeedbackData feedbackData)
    {
        // Glitter and polish share one wrong-option VO list, patterns and tip share another;
        // activities not listed play no VO.
        switch (feedbackData.m_NailActivity)
        {
            case GameEnums.eNailViewActivity.GLITTER:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_PolishAll, false);
                break;
            case GameEnums.eNailViewActivity.POLISH:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_PolishAll, false);
                break;
            case GameEnums.eNailViewActivity.PATTERNS:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_PatternAll, false);
                break;
            case GameEnums.eNailViewActivity.TIP:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_PatternAll, false);
                break;
            case GameEnums.eNailViewActivity.CHARACTER:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_CharacterAll, false);
                break;
            case GameEnums.eNailViewActivity.STICKERS:
                VOController.Instance.PlayRandomVO(VOConstants.Challenge_WrongOption_StickerAll, false);
                break;
            default:
                break;
        }
    }
}
