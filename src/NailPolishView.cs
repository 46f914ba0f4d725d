/*
 * Drives the nail-polish painting step: a scrolling colour tray, an eraser button and brush-size
 * buttons steer a glitter canvas and a glitter mask canvas on the current nail. Choices arrive
 * through OnNotify as observer callbacks. A colour pick sets glitter or matte mode first, and then
 * OnColorSelected, SetBrushSizeSelection and GlitterMode or ColorsMode rewrite brush texture,
 * scale, colour and mask mode, with the last colour and brush size stored so later picks can
 * reapply them. OpenView picks the starting colour and tray position before OnViewOpened, which
 * needs that colour. Inactivity timers and voice-over sequences drive hints and reminders while
 * the view is open.
 */
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Drawing;
using UnityEngine.SceneManagement;
using Canvas = TelraTia.Drawing.Canvas;

public class NailPolishView : NailView
{
	[SerializeField]
    private LockableScrollData m_ScrollData;

    public const string TINTING_SHADER = "TelraTia/Colouring";
    public const string BUTTON_SELECTED_SPRITE = "ButtonBrushPushed";
    public const string BUTTON_UNSELECTED_SPRITE = "ButtonBrush";
    public const string DEFAULT_COLOR_ID = "LightPink";
    /// <summary>
    /// Gap passed to the looping instructions sequence in PlayPolishInstructionsVOSequence.
    /// </summary>
    private const float DELAY_BETWEEN_VOS = 10.0f;
    private const string GLITTER_WHITE_STRING = "WhiteGlitter";
    /// <summary>
    /// Used instead of white as the first brush colour for the WhiteGlitter item only; see
    /// GlitterMode.
    /// </summary>
    private readonly Color GRAY_BASE_COLOR = new Color(0.95f, 0.95f, 0.95f);

    public PulseAlpha m_NailGlowHint;

    public Texture2D m_EraserBrushTexture;
    public Transform m_ColorBrushVisual;
    public Transform m_EraserBrushVisual;
    public UIButton m_EraserButton;
    public UIButton[] m_SelectableButtons;
    public UIButton m_SmallBrushSizeButton, m_MediumBrushSizeButton;
    public BrushSizeButton m_InitialBrushSizeButton;
    public AlriLix[] m_SpritesToTint;
    public float m_EraserBrushScale = 1.0f;

    public UIButton m_NailCanvasCollider;

    public Renderer[] m_GlitterLayers;
    public Texture2D m_AutoCanvasGlitterFillTexture; // This is set in the inspector

    private SubjectItemManager m_ItemManager;
    private GlitterCanvas m_Canvas;
    private TouchableCanvas m_GlitterMaskCanvas;
    private NailCanvasLayer m_NailLayer;
    /// <summary>
    /// Brush texture and scale in use just before the eraser was chosen, saved by OnEraserSelected
    /// and put back by OnColorSelected when leaving erase mode.
    /// </summary>
    private Texture2D m_PreviousBrushTexture;
    private float m_PreviousBrushScale = 1.0f;
    private Shader m_TintingShader;

    /// <summary>
    /// Set only by SetColoringMode; glitter items turn it on, matte items turn it off, and other
    /// types leave it as it was.
    /// </summary>
    private bool m_IsGlitterMode;
    /// <summary>
    /// Last brush-size button applied; GlitterMode and ColorsMode read its textures, so one must be
    /// set before either runs.
    /// </summary>
    private BrushSizeButton m_LastBrushSizeSelected;
    /// <summary>
    /// Last colour picked; reapplied when the brush size changes so glitter-mode textures and scale
    /// are rebuilt for the new size.
    /// </summary>
    private ColorScrollDataItem m_LastColorSelected;

    /// <summary>
    /// Starting colour id, filled in by OpenView from configuration or from the colour already on
    /// the nail.
    /// </summary>
    private string m_DefaultColorId = string.Empty;

    protected override void Start()
    {
        base.Start();

        // Registers as observer of the child item manager and chains the scroll controller into
        // it, so tray picks reach OnNotify through the manager as ItemContainer args.
        m_ItemManager = GetComponentInChildren<SubjectItemManager>();
        if (m_ItemManager != null)
        {
            m_ItemManager.RegisterObserver(this);
        }

        if (m_DraggableScrollController != null && m_ItemManager != null)
        {
            m_DraggableScrollController.RegisterObserver(m_ItemManager);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        //Hide the brushes
        m_ColorBrushVisual.gameObject.SetActive(false);
        m_EraserBrushVisual.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        // Turns off the canvas collider and stops observing the manager and canvas, then drops
        // references so the destroyed view keeps none.
        base.OnDestroy();

        if (m_ItemManager != null)
        {
            m_ItemManager.UnregisterObserver(this);
            m_ItemManager = null;
        }

        if (m_Canvas != null)
        {
            m_Canvas.GetComponent<BoxCollider>().enabled = false;
            m_Canvas.UnregisterObserver(this);
            m_Canvas = null;
        }

        m_EraserBrushTexture = null;
        m_InitialBrushSizeButton = null;
        m_LastBrushSizeSelected = null;
        m_LastColorSelected = null;
    }

    /// <summary>
    /// Handles three independent kinds of event in one pass: a tray item, the eraser button, and a
    /// brush-size button or a touch on the canvas.
    /// </summary>
    public override void OnNotify(ISubject subject, System.Object args)
    {
        base.OnNotify(subject, args);

        // SetColoringMode must run before OnColorSelected, because that method branches on
        // m_IsGlitterMode when it applies textures.
        if (args as ItemContainer != null)
        {
            ColorScrollDataItem scrollDataItem = ((ItemContainer) args).ScrollDataItem as ColorScrollDataItem;
            if (scrollDataItem != null)
            {
                SetColoringMode(scrollDataItem.m_NailPolishType);
                OnColorSelected(scrollDataItem);
            }
        }
        else if (m_EraserButton != null && m_EraserButton.IsFired(subject, args))
        {
            OnEraserSelected();
        }

        // After a size change the last colour is reapplied, because in glitter mode GlitterMode
        // replaces the texture and scale that SetBrushSizeSelection just set.
        BrushSizeButton brushSizeButton = subject as BrushSizeButton;
        if (brushSizeButton != null && brushSizeButton.IsFired(subject, args))
        {
            SetBrushSizeSelection(brushSizeButton);
            if (m_LastColorSelected != null)
            {
                OnColorSelected(m_LastColorSelected);
            }
        }

        // Reacts only to TouchBegan from this view's own canvas: swaps its material shader and
        // clears the evaluation's forced checkpoint id.
        if (subject is GlitterCanvas &&
            ((GlitterCanvas) subject) == m_Canvas &&
            args is TouchableComponent.TouchableComponentState &&
            (TouchableComponent.TouchableComponentState) args == TouchableComponent.TouchableComponentState.TouchBegan)
        {
            m_Canvas.m_Renderer.material.shader = Shader.Find("TelraTia/Premul Mask");

            if (m_Canvas != null)
            {
                NorleRiaCanvasEvaluation eval = m_Canvas.m_Evaluation;
                if (eval != null)
                {
                    eval.ForcedEvaluationCheckpointPointID = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Chooses the starting colour and tray position; OnViewOpened then uses m_DefaultColorId and
    /// m_IsFirstTimeActivity set here.
    /// </summary>
    public override void OpenView(Dictionary<string, object> parameters)
    {
        base.OpenView(parameters);

        m_NailLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailGlitterLayer;
        m_Canvas = m_NailLayer.m_Canvas as GlitterCanvas;

        // The configured id falls back to DEFAULT_COLOR_ID when the key is absent.
        m_DefaultColorId = ConfigurationManager.Instance.GetStringValue("DefaultNailPolishColorID", DEFAULT_COLOR_ID);
        m_IsFirstTimeActivity = true;

        if (m_Canvas != null && m_Canvas.m_Evaluation != null)
        {
            m_Canvas.GetComponent<BoxCollider>().enabled = true;
            // If the canvas evaluation reports a highest-scoring key with non-empty text, that
            // colour was already painted, so it becomes the default and the view is not treated as
            // a first visit.
            object keyPointValue = ((NorleRiaCanvasEvaluation)m_Canvas.m_Evaluation).GetHighestPointValue().Key;
            if (keyPointValue != null && !string.IsNullOrEmpty(keyPointValue.ToString()))
            {
                m_DefaultColorId = keyPointValue.ToString();
                m_IsFirstTimeActivity = false;
            }
        }

        // First visits snap the tray to the item six places before the default, wrapped by
        // GenericFunctions.Modulo over the list count (index 2 in 20 items gives Modulo(-4, 20));
        // later visits snap straight to the default item.
        int index = m_DraggableScrollController.GetItemIndexByItemId(m_DefaultColorId);
        if (m_IsFirstTimeActivity)
        {
            m_DraggableScrollController.SnapToItem(GenericFunctions.Modulo(index - 6, m_DraggableScrollController.m_InitialScrollData.m_ComponentList.Count));
        }
        else
        {
            m_DraggableScrollController.SnapToItem(index);
        }

        // Current voice-over is stopped first so the polish instructions are not queued behind it.
        VOController.Instance.StopVO(true);
        PlayPolishInstructionsVOSequence();

        if (m_ScrollData != null)
        {
            m_ScrollData.HighlightItem(m_DefaultColorId);
        }
    }

    /// <summary>
    /// Builds the painting state in order: checkpoints, mask canvas, brush size, then mode, since
    /// ColorsMode reads m_LastBrushSizeSelected.
    /// </summary>
    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        //generate checkpoints if they haven't been done
        if (!m_Canvas.m_Evaluation.CheckpointsHaveBeenGenerated)
        {
            // Checkpoints are generated with the nail shape set to "Nail03", then the hand's saved
            // shape id is put back so the player's shape is kept.
            string shapeId = PersistantObjectManager.Instance.HandController.HandData.ShapeID;
            PersistantObjectManager.Instance.HandController.CurrentNailInstance.SetShape("Nail03");

            m_Canvas.m_Evaluation.GenerateReadableTextureCheckpoints(m_Canvas.m_Renderer, "_SrcTex", true, true);

            PersistantObjectManager.Instance.HandController.CurrentNailInstance.SetShape(shapeId);
        }

        //Add Canvas and Eraser Mask canvas
        m_SubjectsList.Add(m_Canvas);
        m_GlitterMaskCanvas = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailGlitterLayer.m_GlitterMaskCanvas;

        //Set initial brush settings
        SetBrushSizeSelection(m_InitialBrushSizeButton);
        ColorsMode();

        if (m_Canvas != null)
        {
            m_Canvas.SwitchBrushMode(Canvas.eBrushMode.BLEND);
            m_Canvas.IsEnabled = true;

            if (m_Canvas.BrushVisual != null)
            {
                m_Canvas.BrushVisual.gameObject.SetActive(false);
            }
            m_Canvas.BrushVisual = m_ColorBrushVisual;
            // The colour brush visual replaces any previous one and is shown only if the canvas
            // brush is active.
            m_Canvas.BrushVisual.gameObject.SetActive(m_Canvas.BrushActive);

            // Observe Canvas for when subject is touched
            m_Canvas.RegisterObserver(this);
        }

        if (m_GlitterMaskCanvas != null)
        {
            m_GlitterMaskCanvas.IsEnabled = true;
        }

        int index = m_DraggableScrollController.GetItemIndexByItemId(m_DefaultColorId);
        if (m_IsFirstTimeActivity)
        {
            // On first visits the tray also scrolls from six items away to the default item.
            ScrollToFromIndex(index, 6);
        }
        // Applies the default colour with feedbackUpdate false, so opening the view does not
        // update the preview window's feedback icon.
        OnColorSelected(m_DraggableScrollController.ScrollData.m_ComponentList[index] as ColorScrollDataItem, false);

        if (PersistantObjectManager.Instance.PreviewWindow != null)
        {
            PersistantObjectManager.Instance.PreviewWindow.ResetProgressIconState(GameEnums.eNailViewActivity.POLISH);

            if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
            {
                // In match-this mode, the payoff plays once per nail type: when requirements are
                // met and no payoff was recorded, a voice-over plays, the payoff is saved so it
                // will not repeat, and the payoff popup opens as an additive scene.
                if (ChallengeManager.Instance.CheckActivityRequirementsMet(GameEnums.eNailViewActivity.POLISH, PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType)
                    && !ChallengeManager.Instance.HasActivityPayoffPlayed(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.POLISH) )
                {
                    VOController.Instance.PlayRandomVO(VOConstants.Challenge_AllGood_FeedbackAll, false);

                    ChallengeManager.Instance.SaveActivityPayoff(PersistantObjectManager.Instance.HandController.CurrentNailType, GameEnums.eNailViewActivity.POLISH);

                    Dictionary<string, object> popupParams = new Dictionary<string, object>();
                    popupParams.Add(StepPayoffPopup.ICON_PARAMETER_NAME, new StepPayoffPopup.IconData("", GameEnums.eNailViewActivity.POLISH));
                    FlowManager.Instance.TriggerAction("GO_TO_STEP_PAYOFF_POPUP", popupParams, null, LoadSceneMode.Additive);
                }
                PersistantObjectManager.Instance.PreviewWindow.ChangeNailMode(GameEnums.eNailViewActivity.POLISH);
            }
        }
    }

    protected override void OnViewClosed()
    {
        base.OnViewClosed();

        if (m_Canvas != null)
        {
            // Both canvases are disabled on close and re-enabled in OnViewOpened.
            m_Canvas.IsEnabled = false;
        }

        if (m_GlitterMaskCanvas != null)
        {
            m_GlitterMaskCanvas.IsEnabled = false;
        }
    }

    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // On focus the NAIL timer is enabled, NEXT_BUTTON is passed false, and all timers restart
        // from zero.
        EnableInactivityTimer(InactivityTimerName.NAIL);
        EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, false);

        ResetAllInactivityTimers();
        m_IsInactive = false;
    }

    protected override void InactivityBehaviour(string timerName)
    {
        base.InactivityBehaviour(timerName);

        // NAIL timer expiry pulses the glow hint; VO_NAIL expiry plays the tray reminder only when
        // no voice-over is already playing.
        if (timerName.Equals(InactivityTimerName.NAIL) && m_NailGlowHint != null)
        {
            m_NailGlowHint.StartPulse();
        }

        if (timerName.Equals(InactivityTimerName.VO_NAIL) && !VOController.Instance.IsVOPlaying)
        {
            PlayTrayReminderVOSequence();
        }
    }

    protected override void OnNotifyInactivityBehaviour(ISubject subject, object args)
    {
        // Touching the nail canvas collider passes false for both hint timers, enables NEXT_BUTTON
        // and restarts all timers.
        if (subject.Equals(m_NailCanvasCollider))
        {
            EnableInactivityTimer(InactivityTimerName.NAIL, false);
            EnableInactivityTimer(InactivityTimerName.VO_NAIL, false);

            EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, true);
            ResetAllInactivityTimers();
            m_IsInactive = false;
        }

        // Eraser or current-size taps only restart the NEXT_BUTTON timer.
        if (subject.Equals(m_EraserButton) || subject.Equals(m_LastBrushSizeSelected))
        {
            ResetInactivityTimer(InactivityTimerName.NEXT_BUTTON);
        }
    }

    private void OnEraserSelected()
    {
        // The canvas colour id becomes the ERASE name so later reads of m_ColorID see the eraser
        // rather than the last colour.
        m_Canvas.m_ColorID = Canvas.eBrushMode.ERASE.ToString();
        m_Canvas.SwitchBrushMode(Canvas.eBrushMode.ERASE);

        // Current texture and scale must be saved before the eraser ones overwrite them, or
        // OnColorSelected would restore the eraser texture.
        m_PreviousBrushTexture = m_Canvas.BrushTexture;
        m_PreviousBrushScale = m_Canvas.BrushScale;

        m_Canvas.BrushTexture = m_EraserBrushTexture;
        m_Canvas.BrushScale = m_EraserBrushScale;

        if (m_Canvas.BrushVisual != null)
        {
            m_Canvas.BrushVisual.gameObject.SetActive(false);
        }
        m_Canvas.BrushVisual = m_EraserBrushVisual;
        m_Canvas.BrushVisual.gameObject.SetActive(m_Canvas.BrushActive);

        SelectButton(m_EraserButton);

        m_Canvas.SetColorsModeBrushPixelStep();

        // The mask canvas erases too, with the same eraser texture, so glitter mask and colour are
        // removed together.
        m_GlitterMaskCanvas.SwitchBrushMode(Canvas.eBrushMode.ERASE);
        m_GlitterMaskCanvas.BrushTexture = m_EraserBrushTexture;

        PersistantObjectManager.Instance.HandController.HandInstance.AddBrushUsed("Eraser");
    }

    /// <summary>
    /// Rebuilds brush state for a colour: undoes eraser settings, sets colour id and visual, tints
    /// the brush sprites, reapplies the last size and then the glitter or colour mode.
    /// </summary>
    private void OnColorSelected(ColorScrollDataItem colorDataItem, bool feedbackUpdate = true)
    {
        //Reset Eraser changes
        if (m_Canvas.m_BrushMode == Canvas.eBrushMode.ERASE)
        {
            m_Canvas.BrushTexture = m_PreviousBrushTexture;
            m_Canvas.BrushScale = m_PreviousBrushScale;
        }

        m_Canvas.m_ColorID = colorDataItem.ItemId;

        if (PersistantObjectManager.Instance.PreviewWindow != null && feedbackUpdate)
        {
            // Ids containing "Glitter" report to the preview as the glitter activity, all others
            // as polish.
            if (m_Canvas.m_ColorID.Contains("Glitter"))
            {
                PersistantObjectManager.Instance.PreviewWindow.UpdateFeedbackIcon(new ProgressFeedbackIcon.FeedbackData(m_Canvas.m_ColorID, GameEnums.eNailViewActivity.GLITTER, GameEnums.eNailActivityChange.ITEM_ID), feedbackUpdate);
            }
            else
            {
                PersistantObjectManager.Instance.PreviewWindow.UpdateFeedbackIcon(new ProgressFeedbackIcon.FeedbackData(m_Canvas.m_ColorID, GameEnums.eNailViewActivity.POLISH, GameEnums.eNailActivityChange.ITEM_ID), feedbackUpdate);
            }
        }

        m_Canvas.SwitchBrushMode(Canvas.eBrushMode.BLEND);
        if (m_Canvas.BrushVisual != null)
        {
            m_Canvas.BrushVisual.gameObject.SetActive(false);
        }
        m_Canvas.BrushVisual = m_ColorBrushVisual;
        m_Canvas.BrushVisual.gameObject.SetActive(m_Canvas.BrushActive);
        // In glitter mode GlitterMode later replaces this colour with white and calls
        // SetBrushColor.
        m_Canvas.BrushColor = colorDataItem.m_MainColor;

        //Tint BrushView
        TintBrushVisual(colorDataItem);

        //Recall previous brushes
        SetBrushSizeSelection(m_LastBrushSizeSelected);

        if (m_IsGlitterMode)
        {
            GlitterMode(colorDataItem);
        }
        else
        {
            ColorsMode();
        }

        // Stored last so a brush-size change can call this method again with the same item.
        m_LastColorSelected = colorDataItem;
    }

    private void SetColoringMode(ColorScrollDataItem.eNailPolishType nailPolishType)
    {
        if (nailPolishType == ColorScrollDataItem.eNailPolishType.GLITTER)
        {
            m_IsGlitterMode = true;
        }

        if (nailPolishType == ColorScrollDataItem.eNailPolishType.MATTE)
        {
            m_IsGlitterMode = false;
        }
    }

    /// <summary>
    /// Loads the tinting shader once and caches it, then gives every sprite renderer the item's
    /// highlight, base and outline colours; glitter layers are shown only for ids containing
    /// "Glitter".
    /// </summary>
    private void TintBrushVisual(ColorScrollDataItem colorDataItem)
    {
        if (m_SpritesToTint != null)
        {
            if (m_TintingShader == null)
            {
                m_TintingShader = Shader.Find(TINTING_SHADER);
            }

            for (int i = 0; i < m_SpritesToTint.Length; i++)
            {
                m_SpritesToTint[i].GetComponent<Renderer>().material.shader = m_TintingShader;
                m_SpritesToTint[i].GetComponent<Renderer>().material.SetColor("_HighlightColor", colorDataItem.m_ShaderHighlightColor);
                m_SpritesToTint[i].GetComponent<Renderer>().material.SetColor("_BaseColor", colorDataItem.m_ShaderBaseColor);
                m_SpritesToTint[i].GetComponent<Renderer>().material.SetColor("_OutlineColor", colorDataItem.m_ShaderOutlineColor);
            }
        }

        if (m_GlitterLayers != null)
        {
            bool isGlitter = colorDataItem.ItemId.Contains("Glitter");
            for (int i = 0; i < m_GlitterLayers.Length; i++)
            {
                m_GlitterLayers[i].gameObject.SetActive(isGlitter);
            }
        }
    }

    /// <summary>
    /// Null is ignored. In colour mode the size sets the canvas texture; in glitter mode it sets
    /// the mask texture. Scale always comes from the colour scale, and GlitterMode may override
    /// both afterwards.
    /// </summary>
    private void SetBrushSizeSelection(BrushSizeButton brushSizeButton)
    {
        if (brushSizeButton != null)
        {
            if (!m_IsGlitterMode)
            {
                m_Canvas.BrushTexture = brushSizeButton.m_ColorBrushTexture;
            }
            else
            {
                m_GlitterMaskCanvas.BrushTexture = brushSizeButton.m_GlitterBrushTexture;
            }

            m_Canvas.BrushScale = brushSizeButton.m_ColorBrushScale;

            SelectButton(brushSizeButton);
            m_LastBrushSizeSelected = brushSizeButton;

            // Brush use is recorded only for the small and medium buttons; other sizes record
            // nothing here.
            if (brushSizeButton.Equals(m_SmallBrushSizeButton))
            {
                PersistantObjectManager.Instance.HandController.HandInstance.AddBrushUsed("Small");
            }
            else if (brushSizeButton.Equals(m_MediumBrushSizeButton))
            {
                PersistantObjectManager.Instance.HandController.HandInstance.AddBrushUsed("Medium");
            }
        }
    }

    /// <summary>
    /// Mask canvas erases with the colour brush texture, so matte paint clears glitter beneath the
    /// stroke.
    /// </summary>
    private void ColorsMode()
    {
        m_Canvas.SetColorsModeBrushPixelStep();
        m_GlitterMaskCanvas.SwitchBrushMode(Canvas.eBrushMode.ERASE);
        m_GlitterMaskCanvas.BrushTexture = m_LastBrushSizeSelected.m_ColorBrushTexture;
    }

    /// <summary>
    /// Mask canvas paints with the colour texture while the main canvas uses the size's glitter
    /// texture and scale with a white brush colour.
    /// </summary>
    private void GlitterMode(ColorScrollDataItem colorDataItem)
    {
        m_GlitterMaskCanvas.SwitchBrushMode(Canvas.eBrushMode.BLEND);
        m_GlitterMaskCanvas.BrushTexture = m_LastBrushSizeSelected.m_ColorBrushTexture;

        m_Canvas.BrushTexture = m_LastBrushSizeSelected.m_GlitterBrushTexture;
        m_Canvas.BrushScale = m_LastBrushSizeSelected.m_GlitterBrushScale;

        m_Canvas.BrushColor = Color.white;
        m_Canvas.SetGlitterModeBrushPixelStep();

        // WhiteGlitter gets GRAY_BASE_COLOR (0.95 grey) as its first colour; every other item gets
        // white, with its own base and outline colours after it.
        if (colorDataItem.ItemId.CompareTo(GLITTER_WHITE_STRING) == 0)
        {
            m_Canvas.SetBrushColor(GRAY_BASE_COLOR, colorDataItem.m_ShaderBaseColor, colorDataItem.m_ShaderOutlineColor);
        }
        else
        {
            m_Canvas.SetBrushColor(Color.white, colorDataItem.m_ShaderBaseColor, colorDataItem.m_ShaderOutlineColor);
        }
    }    

    /// <summary>
    /// Each selectable button shows the selected sprite if it equals the given one and the
    /// unselected sprite otherwise; a button not in the list leaves all unselected.
    /// </summary>
    private void SelectButton(UIButton selectedButton)
    {
        foreach (var button in m_SelectableButtons)
        {
            if (button.Equals(selectedButton))
            {
                button.GetComponent<AlriLix>().SwitchSprite(BUTTON_SELECTED_SPRITE);
            }
            else
            {
                button.GetComponent<AlriLix>().SwitchSprite(BUTTON_UNSELECTED_SPRITE);
            }
        }
    }

    private void PlayPolishInstructionsVOSequence()
    {
        // With no challenge or in free style, the instructions play once per session: marked
        // played, delay set to 5, the first clip, then the looping sequence with a 10-second gap,
        // after which VO_NAIL is enabled. If already played, VO_NAIL is enabled at once.
        if (ChallengeManager.Instance.CurrentChallenge == null || ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE)
        {
            if (!VOConstants.Single_Session_VOs["DesignFlow_NailView_PolishPhase_Instructions01"])
            {
                VOConstants.SetSingleSessionVOAsPlayed("DesignFlow_NailView_PolishPhase_Instructions01");
                VOController.Instance.DelayBetweenVOs = 5f;
                VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PolishPhase_Instructions01", false, true,
                                                                      onQueuedVOPlayed: (VOPath) =>
                                                                      {
                                                                          ResetAllInactivityTimers();
                                                                      }));

                VOController.Instance.PlayVOSequence(VOConstants.DesignFlow_NailView_PolishPhase_InstructionsAll, true, false, DELAY_BETWEEN_VOS,
                    onQueuedVOPlayed: (VOPath) =>
                    {
                        ResetAllInactivityTimers();
                    },
                    onVOSequenceEnded: () =>
                    {
                        EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
                    });
            }
            else
            {
                EnableInactivityTimer(InactivityTimerName.VO_NAIL, true);
            }
        }
        else
        {
            switch (ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode)
            {
                // Match-this plays its intro and a second instruction clip once per session; any
                // other challenge mode plays nothing here.
                case GameEnums.eActivityId.MATCH_THIS:
                    if (!VOConstants.Single_Session_VOs["MatchThis_NailView_PolishPhase"])
                    {
                        VOConstants.SetSingleSessionVOAsPlayed("MatchThis_NailView_PolishPhase");
                        VOController.Instance.PlayVO(new VOController.sVOInfo("MatchThis_NailView_PolishPhase", false, true,
                                                                              onQueuedVOPlayed: (VOPath) =>
                                                                              {
                                                                                  ResetAllInactivityTimers();
                                                                              }));

                        VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PolishPhase_Instructions02", true, false, 0f,
                                                                              (VOPath) =>
                                                                              {
                                                                                  ResetAllInactivityTimers();
                                                                              }));
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Match-this queues its inactivity sequence with a 15-second gap; other modes queue three
    /// clips whose callbacks set the delay to 15 after the tray reminder and back to 5 after the
    /// first instruction clip.
    /// </summary>
    private void PlayTrayReminderVOSequence()
    {
        if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
        {
            VOController.Instance.PlayVOSequence(VOConstants.MatchThis_PolishInactivitySequence, false, false, 15f,
                onQueuedVOPlayed: (VOPath) =>
                {
                    ResetAllInactivityTimers();
                });
        }
        else
        {
            VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_TrayReminder", false, true,
                                                                  onQueuedVOPlayed: (VOPath) =>
                                                                  {
                                                                      ResetAllInactivityTimers();
                                                                      VOController.Instance.DelayBetweenVOs = 15f;
                                                                  }));

            VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PolishPhase_Instructions01", true, false, 0f,
                                                                  (VOPath) =>
                                                                  {
                                                                      ResetAllInactivityTimers();
                                                                      VOController.Instance.DelayBetweenVOs = 5f;
                                                                  }));

            VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NailView_PolishPhase_Instructions02", true, false, 0f,
                                                                  (VOPath) =>
                                                                  {
                                                                      ResetAllInactivityTimers();
                                                                  }));
        }
    }
}
