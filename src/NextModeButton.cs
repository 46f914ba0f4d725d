/*
 * A flow button that moves the nail-decorating screens forward (or back) and records telemetry on
 * the way. The order is polish/glitter, then patterns/tip, then character, then stickers, and then
 * shapes, which returns to hand nail selection. On Awake, a forward button works out its target,
 * skipping every activity that ChallengeManager reports as having its requirements met. On fire,
 * it turns the target into a FlowManager action key and sends telemetry depending on the game
 * mode. It then triggers that action with additive scene loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class NextModeButton : UIButton
{
    /// <summary>
    /// A back button skips the next-activity setup, so m_NextActivity keeps its default value
    /// unless SetNextActivity changes it.
    /// </summary>
    public bool m_BackButton;
    public GameEnums.eNailViewActivity m_CurrentActivity;
    protected GameEnums.eNailViewActivity m_NextActivity;

    [SerializeField]
    private AlriLix m_ButtonSprite;
    [SerializeField]
    private AlriLix m_ButtonNextViewSprite;

    protected override void Awake()
    {
        base.Awake();

        if (!m_BackButton)
        {
            // Seeding the next activity with the current one tells SetupNextActivity to advance at
            // least one step.
            m_NextActivity = m_CurrentActivity;
            SetupNextActivity();
        }

        // In MATCH_THIS mode the button hides itself, but only when both sprite references are
        // assigned.
        if (m_ButtonSprite != null && m_ButtonNextViewSprite != null && PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
        {
            gameObject.SetActive(false);
        }
    }

    public override void OnButtonFire()
    {
        base.OnButtonFire();

        // This overwrites any key that SetupNextActivity stored earlier. Both paths give the same
        // key for SHAPES.
        m_ActionKey = GetActionKey(m_NextActivity);

        string currentKey = GetActionKey(m_CurrentActivity);

        Dictionary<string, object> analyticsParameters = new Dictionary<string, object>();

        //Special case for match this mode
        if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
        {
            // The finger number is 1-based: CurrentNailIndex 0 produces "_Finger1_". In this mode
            // analyticsParameters stays empty.
            GenericFunctions.TelemetryInvoke("MatchThismatchthis_Challenge" + ChallengeManager.Instance.CurrentMatchThisChallengeNumber + "_Finger" + 
                (PersistantObjectManager.Instance.HandController.CurrentNailIndex + 1) + "_Steps_Complete", m_CurrentActivity.ToString());
        }
        else if (m_BackButton)
        {
            // For a back button, the key reported is that of the activity before the target. For
            // example, a CHARACTER target reports "GO_TO_NAIL_PATTERN_MODE", while a POLISH or
            // SHAPES target falls back to "GO_TO_HAND_NAIL_SELECTION".
            currentKey = GetActionKey(FindPreviousActivity(m_NextActivity));
            analyticsParameters.Add("NextButtonParameter", currentKey);
            Telemetry.FreeStylefreestyle_Back_Button(m_CurrentActivity.ToString());
        }
        else
        {
            analyticsParameters.Add("NextButtonParameter", currentKey);
        }

        // GetActionKey returns an empty string for any activity it does not list, and in that case
        // no action is triggered.
        if (!string.IsNullOrEmpty(currentKey) && !string.IsNullOrEmpty(m_ActionKey))
        {
            // A SHAPES target means the nail is finished, so completion telemetry is sent before
            // leaving.
            if (m_NextActivity == GameEnums.eNailViewActivity.SHAPES)
            {
                Telemetry.MainMenuTimer_Nail_End();
                Telemetry.MainMenuNails_Completed();

                if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
                {
                    // ORDINAL_NUMBERS is indexed by the 0-based nail index.
                    GenericFunctions.TelemetryInvoke("MatchThismatchthis_" + GameConstants.ORDINAL_NUMBERS[PersistantObjectManager.Instance.HandController.CurrentNailIndex] + "_Nail_Complete");
                }
                else
                {
                    // The first-time flag on the current nail decides whether completion is logged
                    // as initial or repeat.
                    if (PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsFirstTimeModified)
                    {
                        GenericFunctions.TelemetryInvoke("FreeStylefreestyle_" + GameConstants.ORDINAL_NUMBERS[PersistantObjectManager.Instance.HandController.CurrentNailIndex] + "_Nail_Complete_Initial");
                    }
                    else
                    {
                        GenericFunctions.TelemetryInvoke("FreeStylefreestyle_" + GameConstants.ORDINAL_NUMBERS[PersistantObjectManager.Instance.HandController.CurrentNailIndex] + "_Nail_Complete_Repeat");
                    }
                }
            }

            FlowManager.Instance.TriggerAction(m_ActionKey, analyticsParameters, null, LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Reverses GetActionKey for four of its keys. Any other string, including
    /// "GO_TO_HAND_NAIL_SELECTION", leaves the target unchanged.
    /// </summary>
    public void SetNextActivity(string parameterAction)
    {
        if (parameterAction == "GO_TO_NAIL_POLISH_MODE")
        {
            m_NextActivity = GameEnums.eNailViewActivity.POLISH;
        }
        else if (parameterAction == "GO_TO_NAIL_PATTERN_MODE")
        {
            m_NextActivity = GameEnums.eNailViewActivity.PATTERNS;
        }
        else if (parameterAction == "GO_TO_NAIL_CHARACTER_MODE")
        {
            m_NextActivity = GameEnums.eNailViewActivity.CHARACTER;
        }
        else if (parameterAction == "GO_TO_NAIL_STICKER_MODE")
        {
            m_NextActivity = GameEnums.eNailViewActivity.STICKERS;
        }
    }

    private string GetActionKey(GameEnums.eNailViewActivity nailViewActivity)
    {
        string actionKeyToFind = string.Empty;

        switch (nailViewActivity)
        {
            // Glitter shares the polish key and tip shares the pattern key, so each pair lands on
            // the same screen.
            case GameEnums.eNailViewActivity.POLISH:
            case GameEnums.eNailViewActivity.GLITTER:
                actionKeyToFind = "GO_TO_NAIL_POLISH_MODE";
                break;
            case GameEnums.eNailViewActivity.PATTERNS:
            case GameEnums.eNailViewActivity.TIP:
                actionKeyToFind = "GO_TO_NAIL_PATTERN_MODE";
                break;
            case GameEnums.eNailViewActivity.CHARACTER:
                actionKeyToFind = "GO_TO_NAIL_CHARACTER_MODE";
                break;
            case GameEnums.eNailViewActivity.STICKERS:
                actionKeyToFind = "GO_TO_NAIL_STICKER_MODE";
                break;
            case GameEnums.eNailViewActivity.SHAPES:
                actionKeyToFind = "GO_TO_HAND_NAIL_SELECTION";
                break;
        }

        return actionKeyToFind;
    }

    /// <summary>
    /// Recursive. The first call advances one step from the current activity. After that, each
    /// target whose requirements are reported as met is skipped, and the method recurses until a
    /// target with unmet requirements is found or SHAPES is reached, which takes at most four
    /// steps. Example: if the current activity is POLISH, PATTERNS is met and CHARACTER is not, the
    /// target goes POLISH → PATTERNS → CHARACTER.
    /// </summary>
    private void SetupNextActivity()
    {
        if (m_NextActivity == m_CurrentActivity)
        {
            m_NextActivity = FindNextActivity(m_CurrentActivity);

            if (m_NextActivity == GameEnums.eNailViewActivity.SHAPES)
            {
                m_ActionKey = "GO_TO_HAND_NAIL_SELECTION";
            }
        }

        // On recursive calls the target already differs from the current activity, so only this
        // check runs.
        if (ChallengeManager.Instance.CheckActivityRequirementsMet(m_NextActivity, PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
        {
            m_NextActivity = FindNextActivity(m_NextActivity);

            if (m_NextActivity == GameEnums.eNailViewActivity.SHAPES)
            {
                m_ActionKey = "GO_TO_HAND_NAIL_SELECTION";
            }
            else
            {
                SetupNextActivity();
            }
        }
    }

    private GameEnums.eNailViewActivity FindNextActivity(GameEnums.eNailViewActivity targetActivity)
    {
        switch (targetActivity)
        {
            case GameEnums.eNailViewActivity.POLISH:
            case GameEnums.eNailViewActivity.GLITTER:
                return GameEnums.eNailViewActivity.PATTERNS;
            case GameEnums.eNailViewActivity.PATTERNS:
            case GameEnums.eNailViewActivity.TIP:
                return GameEnums.eNailViewActivity.CHARACTER;
            case GameEnums.eNailViewActivity.CHARACTER:
                return GameEnums.eNailViewActivity.STICKERS;
            // STICKERS, SHAPES and any unlisted activity all lead to SHAPES, which ends the chain.
            default:
                return GameEnums.eNailViewActivity.SHAPES;
        }
    }

    private GameEnums.eNailViewActivity FindPreviousActivity(GameEnums.eNailViewActivity targetActivity)
    {
        switch (targetActivity)
        {
            case GameEnums.eNailViewActivity.PATTERNS:
            case GameEnums.eNailViewActivity.TIP:
                return GameEnums.eNailViewActivity.POLISH;
            case GameEnums.eNailViewActivity.CHARACTER:
                return GameEnums.eNailViewActivity.PATTERNS;
            case GameEnums.eNailViewActivity.STICKERS:
                return GameEnums.eNailViewActivity.CHARACTER;
            // POLISH, GLITTER, SHAPES and any unlisted activity lead back to SHAPES.
            default:
                return GameEnums.eNailViewActivity.SHAPES;
        }
    }
}
