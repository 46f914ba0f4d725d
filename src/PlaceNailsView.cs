/*
 * Lets the player place and size the default nails one finger at a time, then review them on the
 * whole hand and save them. OpenView picks the path. If a saved layout exists, the view opens on
 * the whole hand with the nail buttons enabled. If not, nail transforms are reset and the view
 * zooms on the current finger for a first pass. The next-nail button steps through fingers with
 * NextNail until the index returns to 0, which marks the first pass done. After that, the nail
 * buttons pick single nails to edit. While zoomed on a nail, Update keeps the nail near the view,
 * the slider and transform gestures stay in sync through OnNotify, and two inactivity timers
 * switch between nudging the nail and the next button. The next-scene button saves every nail and
 * moves the flow on.
 */
using UnityEngine;

/// <summary>
/// Main purpose is to apply the default nails to finger tips
/// </summary>
public class PlaceNailsView : InactivityView
{
    /// <summary>
    /// Starting value of the width slider on the first pass.
    /// </summary>
    private const float DEFAULT_NAIL_WIDTH = 1;
    private const float DEFAULT_NAIL_SCALE = 1;

    private const float NAIL_ZOOM_LEVEL = 2f;
    private const float DELAY_BETWEEN_VOS = 5f;
    private const float INACTIVITY_VO_DELAY = 3f;
    private const float MAX_NAIL_DISTANCE = 300f;   // prevent nail inputs from violating camera boundaries

    public UIButton m_BackButton;
    public UIButton[] m_NailButtons;
    public UIButton m_NextNailButton;
    public UIButton m_NextSceneButton;
    public UIButton m_ResetButton;
    public UISlider m_NailWidthSlider;
    public UIButton m_NailHintCollider;
    public PulseAlpha m_NailGlowHint;
    public PulseObject m_NextButtonPulseHint;
    public string m_DefaultBackgroundMaterialPath;

    /// <summary>
    /// True once every finger has been visited or a saved layout was found. From then on the
    /// next-nail button returns to the whole hand instead of advancing.
    /// </summary>
    private bool m_IsFirstPassDone = false;
    /// <summary>
    /// The first slider notification only copies the nail's current scale into the slider. Only
    /// later notifications scale the nail.
    /// </summary>
    private bool m_IsSliderInitialized = false;
    /// <summary>
    /// True while the whole hand is shown. It turns off the distance clamp in Update, slider
    /// handling and the nail glow hint. It starts true, so nothing is clamped before the first zoom
    /// finishes.
    /// </summary>
    private bool m_IsFullHandView = true;
    /// <summary>
    /// Centre of the allowed nail area, set to (0, -80, 0) in Start. The glow hint also uses its y
    /// to sit 80 units above the nail.
    /// </summary>
    private Vector3 m_NailPositionOffset;

    /// <summary>
    /// On true load nail from Save information, else default to nail starting information
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // attempt to pull save information
        if (SaveManager.Instance.ContainsKey("NAIL_TRANSFORM_" + GameEnums.eFingerType.THUMB.ToString()))
        {
            foreach (GameEnums.eFingerType fingerType in System.Enum.GetValues(typeof(GameEnums.eFingerType)))
            {
                PersistantObjectManager.Instance.HandController.NailInstance[fingerType].Load();
            }
        }

        PersistantObjectManager.Instance.HandController.ShowHand(true);
        PersistantObjectManager.Instance.HandController.ShowNails(false);
        m_NailPositionOffset = Vector3.zero;
        m_NailPositionOffset.y = -80;

        // Each nail's parent controller reports gesture changes to this view, so OnNotify can keep
        // the width slider in sync.
        TransformableController transformableController = null;
        foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            if ((nail != null) && (nail.transform.parent != null))
            {
                transformableController = nail.transform.parent.GetComponent<TransformableController>();
                if (transformableController != null)
                {
                    transformableController.RegisterObserver(this);
                    transformableController = null;
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // make sure player doesn't violates camera boundaries
        if (!m_IsFullHandView)
        {
            // Measures the nail anchor from m_NailPositionOffset. For example, an anchor at (300,
            // 320, 5) gives (300, 400, 5), about 500 long, which is over 300. It is scaled back to
            // length 300 with z restored to 5, so the anchor ends near (180, 160, 5).
            Vector3 x = PersistantObjectManager.Instance.HandController.CurrentNailInstance.transform.parent.position - m_NailPositionOffset;
            if (x.magnitude > MAX_NAIL_DISTANCE)
            {
                float z = x.z;
                x.Normalize();
                x *= MAX_NAIL_DISTANCE;
                x.z = z;
                PersistantObjectManager.Instance.HandController.CurrentNailInstance.transform.parent.position = x + m_NailPositionOffset;
            }
        }
    }

    public override void OpenView(System.Collections.Generic.Dictionary<string, object> parameters)
    {
        base.OpenView(parameters);

        PersistantObjectManager.Instance.LoadGameUI();
        PersistantObjectManager.Instance.ShowPreviewWindow(false);
        PersistantObjectManager.Instance.SetBackground(Resources.Load("Materials/Background/" + m_DefaultBackgroundMaterialPath) as Material);
        // The nail index is reset before either path reads CurrentNailType.
        PersistantObjectManager.Instance.HandController.ResetNailIndex();

        // Saved nail configuration exists
        if (SaveManager.Instance.ContainsKey("NAIL_TRANSFORM_" + GameEnums.eFingerType.THUMB.ToString()))
        {
            // A saved layout skips placement. The view opens on the whole hand with the nail
            // buttons and next-scene button active, and the inactivity nudge goes to the next
            // button.
            m_IsFirstPassDone = true;

            ZoomOnHand();
            m_IsFullHandView = true;

            m_BackButton.gameObject.SetActive(true);
            m_ResetButton.gameObject.SetActive(true);
            m_NailWidthSlider.gameObject.SetActive(false);
            m_NextNailButton.gameObject.SetActive(false);
            m_NextSceneButton.gameObject.SetActive(true);

            PlayConfirmNailApplicationVO();
            EnableNailButtons(true);

            EnableInactivityTimer(InactivityTimerName.NAIL, false);
            EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, true);
        }
        else
        {
            m_IsFirstPassDone = false;

            // First pass: every nail starts from its reset transform and the slider starts at the
            // default width.
            foreach (GameEnums.eFingerType fingerType in System.Enum.GetValues(typeof(GameEnums.eFingerType)))
            {
                PersistantObjectManager.Instance.HandController.NailInstance[fingerType].ResetTransform();
            }
            m_NailWidthSlider.CurrentValue = DEFAULT_NAIL_WIDTH;

            // The delegate passed here is what clears m_IsFullHandView on this path, so the Update
            // clamp and slider handling wait for it.
            PersistantObjectManager.Instance.HandController.ZoomOnFinger(0.75f, NAIL_ZOOM_LEVEL, PersistantObjectManager.Instance.HandController.CurrentNailType, null, delegate ()
            {
                m_IsFullHandView = false;
            }, true);
            ActivateNail(PersistantObjectManager.Instance.HandController.CurrentNailType);
            ShowNailAndHideOthers(PersistantObjectManager.Instance.HandController.CurrentNailType);

            m_BackButton.gameObject.SetActive(false);
            m_ResetButton.gameObject.SetActive(false);
            m_NailWidthSlider.gameObject.SetActive(true);
            m_NextNailButton.gameObject.SetActive(true);
            m_NextSceneButton.gameObject.SetActive(false);

            EnableNailButtons(false);
            PlayInitialInstructionSequenceVO();
        }

        // Turns off the collider on each nail's glitter canvas, so those canvases take no touches
        // in this view.
        foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            nail.m_NailGlitterLayer.m_Canvas.GetComponent<Collider>().enabled = false;
        }
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Branches are tested in order, and only the first match runs. In particular, the hint
        // collider is checked before the nail buttons.
        if (subject.Equals(m_NextNailButton) && m_NextNailButton.IsFired(subject, args))
        {
            // After the first pass, the next-nail button ends editing a single nail and goes back
            // to the whole hand instead of advancing.
            if (m_IsFirstPassDone)
            {
                VOController.Instance.PlayRandomVO(VOConstants.DesignFlow_PlaceNails_Feedback, false, true);

                m_NextNailButton.gameObject.SetActive(false);
                m_NextSceneButton.gameObject.SetActive(true);

                ActivateNail(PersistantObjectManager.Instance.HandController.CurrentNailType, false);
                ZoomOnHand();
                EnableNailButtons(true);
            }
            else
            {
                NextNail();
            }
        }
        else if (subject.Equals(m_NextSceneButton) && m_NextSceneButton.IsFired(subject, args))
        {
            // Nails are saved before the flow action runs. The payoff scene loads additively.
            SaveNailPlacement();
            FlowManager.Instance.TriggerAction("GO_TO_HAND_PAYOFF", null, null,
                UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
        else if ((subject is UISlider) && (args is float) && !m_IsFullHandView)
        {
            if (!m_IsSliderInitialized)
            {
                m_IsSliderInitialized = true;
                m_NailWidthSlider.CurrentValue = PersistantObjectManager.Instance.HandController.CurrentNailInstance.transform.parent.localScale.x;
            }
            else
            {
                // Any later slider move sets the current nail's scale and counts as activity, so
                // the nudge moves to the next button.
                float sliderWidthValue = (float)args;
                PersistantObjectManager.Instance.HandController.CurrentNailInstance.SetScale(sliderWidthValue);
                ResetAllInactivityTimers();
                EnableInactivityTimer(InactivityTimerName.NAIL, false);
                EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, true);
            }
        }
        else if ((subject is UIButton) && (m_NailHintCollider != null) && m_NailHintCollider.IsFired(subject, args))
        {
            ResetAllInactivityTimers();
            EnableInactivityTimer(InactivityTimerName.NAIL, false);
            EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, true);
        }
        else if ((subject is UIButton) && (m_NailButtons != null) && (m_NailButtons.Length > 0))
        {
            for (int i = 0; i < m_NailButtons.Length; i++)
            {
                if (m_NailButtons[i].IsFired(subject, args))
                {
                    // Buttons are ordered by finger type. On a left hand the stored index is
                    // mirrored, so button 1 sets index 3, while the zoom still uses finger type 1.
                    PersistantObjectManager.Instance.HandController.CurrentNailIndex = PersistantObjectManager.Instance.HandController.HandData.IsLeft ? (4 - i) : i;
                    ZoomOnNail((GameEnums.eFingerType)i);
                    EnableNailButtons(false);
                    m_NextNailButton.gameObject.SetActive(true);
                    m_NextSceneButton.gameObject.SetActive(false);
                }
            }
        }
        else if ((subject is TransformableController) && (m_NailWidthSlider != null) && m_NailWidthSlider.gameObject.activeSelf)
        {
            // A pinch or drag on the nail moves the slider to match the nail parent's x scale, but
            // only while the slider is visible.
            m_NailWidthSlider.CurrentValue = PersistantObjectManager.Instance.HandController.CurrentNailInstance.transform.parent.localScale.x;
        }
    }

    protected override void InactivityBehaviour(string timerName)
    {
        base.InactivityBehaviour(timerName);

        if (timerName.Equals(InactivityTimerName.NAIL))
        {
            // The glow hint pulses only while zoomed on a nail.
            if (m_NailGlowHint != null && !m_IsFullHandView)
            {
                m_NailGlowHint.StartPulse();
            }
        }
        else if (timerName.Equals(InactivityTimerName.NEXT_BUTTON) && m_NextButtonPulseHint != null)
        {
            m_NextButtonPulseHint.StartPulse(0f);
            PlayNextButtonVO();
        }

        // This is a separate check, not part of the chain above. Midway through the first pass it
        // replays the placement instructions; otherwise it plays the confirmation line.
        if (timerName.Equals(InactivityTimerName.PHOTO_NAIL_PLACEMENT_PROMPT_VO))
        {
            if (!m_IsFirstPassDone && PersistantObjectManager.Instance.HandController.CurrentNailIndex > 0)
            {
                VOController.Instance.PlayVOSequence(VOConstants.DesignFlow_PlaceNails_InstructionsAll, false, false, DELAY_BETWEEN_VOS);
            }
            else
            {
                PlayConfirmNailApplicationVO();
            }
        }
    }

    private void NextNail()
    {
        // Locks the current nail's gestures before the index moves on. This also switches the
        // nudge to the next button.
        ActivateNail(PersistantObjectManager.Instance.HandController.CurrentNailType, false);
        PersistantObjectManager.Instance.HandController.IncrementNailIndex();

        // An index of 0 after incrementing is treated as having gone past the last finger, which
        // completes the first pass.
        if (PersistantObjectManager.Instance.HandController.CurrentNailIndex == 0)
        {
            m_IsFirstPassDone = true;
            ZoomOnHand();
            m_NextNailButton.gameObject.SetActive(false);
            m_NextSceneButton.gameObject.SetActive(true);
            PlayConfirmNailApplicationVO();
        }
        else
        {
            // Zooms out to the hand first. ZoomOnNail is the callback, so the view then zooms in
            // on the next finger, and the nail nudge is turned back on.
            PersistantObjectManager.Instance.HandController.ZoomOnHand(0f, null, ZoomOnNail, false, true);
            ResetAllInactivityTimers();
            EnableInactivityTimer(InactivityTimerName.NAIL, true);
            EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, false);
        }
    }

    private void EnableNailButtons(bool areEnabled)
    {
        for (int i = 0; i < m_NailButtons.Length; i++)
        {
            m_NailButtons[i].m_IsEnabled = areEnabled;
        }
    }

    /// <summary>
    /// Puts each nail button over its nail's centre with the nail's rotation and enables it.
    /// ZoomOnHand calls this so the buttons match where the nails were left.
    /// </summary>
    private void AdjustNailButtonTransforms()
    {
        for (int i = 0; i < m_NailButtons.Length; i++)
        {
            Nail nail = PersistantObjectManager.Instance.HandController.NailInstance[(GameEnums.eFingerType)i];
            m_NailButtons[i].transform.position = nail.CenterPosition;
            m_NailButtons[i].transform.rotation = nail.transform.rotation;
            m_NailButtons[i].m_IsEnabled = true;
        }
    }

    /// <summary>
    /// Overload without arguments, used as the zoom-out callback in NextNail.
    /// </summary>
    private void ZoomOnNail()
    {
        ZoomOnNail(PersistantObjectManager.Instance.HandController.CurrentNailType);
    }

    private void ZoomOnNail(GameEnums.eFingerType nailType)
    {
        // Places the glow hint once the zoom calls back. The zoom flag clears at once here, unlike
        // the first zoom in OpenView.
        PersistantObjectManager.Instance.HandController.ZoomOnFinger(0f, NAIL_ZOOM_LEVEL, nailType, null, PositionGlowHintAtNail, true);
        ActivateNail(nailType);
        // Shows the chosen nail without hiding the others.
        ShowCurrentNail(nailType);
        m_IsFullHandView = false;

        m_BackButton.gameObject.SetActive(false);
        m_ResetButton.gameObject.SetActive(false);
        m_NailWidthSlider.gameObject.SetActive(true);
    }

    private void ZoomOnHand()
    {
        PersistantObjectManager.Instance.HandController.ZoomOnHand(0f, null, null, false, true);
        (PersistantObjectManager.Instance.HandController.HandInstance as PictureHand).ResetPictureTransform();
        m_IsFullHandView = true;

        m_BackButton.gameObject.SetActive(true);
        m_ResetButton.gameObject.SetActive(true);
        m_NailWidthSlider.gameObject.SetActive(false);

        AdjustNailButtonTransforms();
        PersistantObjectManager.Instance.HandController.ShowNails(true);
    }

    private void PositionGlowHintAtNail()
    {
        if (m_NailGlowHint != null)
        {
            Transform nailTransform = PersistantObjectManager.Instance.HandController.CurrentNailInstance.transform.parent;
            // Keeps the hint's own z and lifts it by the 80 units of the offset: a nail parent at
            // y 100 puts the glow at y 180.
            m_NailGlowHint.transform.position = new Vector3(nailTransform.position.x, nailTransform.position.y - m_NailPositionOffset.y , m_NailGlowHint.transform.position.z);
        }
    }

    private void ActivateNail(GameEnums.eFingerType nailType, bool isActive = true)
    {
        // Enables or locks the transform controller under this finger's nail anchor. The slider is
        // set to that nail's scale. Timers nudge the nail while it is active and the next button
        // once it is locked.
        GameObject fingerNailAnchor = PersistantObjectManager.Instance.HandController.HandInstance.GetNailAnchor(nailType);
        TransformableController currentTransformController = fingerNailAnchor.transform.GetComponentInChildren<TransformableController>();
        currentTransformController.m_IsEnabled = isActive;
        m_NailWidthSlider.CurrentValue = PersistantObjectManager.Instance.HandController.NailInstance[nailType].transform.parent.localScale.x;
        EnableInactivityTimer(InactivityTimerName.NAIL, isActive);
        EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, !isActive);
    }

    private void ShowNailAndHideOthers(GameEnums.eFingerType shownNailType)
    {
        foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            // Activates only the nail of the given type and deactivates every other nail.
            nail.gameObject.SetActive(nail.m_NailType == shownNailType);
        }
    }

    private void ShowCurrentNail(GameEnums.eFingerType shownNailType)
    {
        foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            if (nail.m_NailType == shownNailType)
            {
                nail.gameObject.SetActive(true);
            }
        }
    }

    private void SaveNailPlacement()
    {
        foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            // The character and sticker layers move under the nail's parent so they follow the
            // placed transform. This happens before their scales are set, so the scales are
            // relative to the new parent.
            nail.m_NailCharacterLayer.transform.parent = nail.transform.parent;
            nail.m_NailStickersLayer.transform.parent = nail.transform.parent;

            Vector3 scale = nail.m_NailCharacterLayer.transform.localScale;
            // Sets each layer's x scale equal to its y scale. For example, (1.4, 1, 1) becomes (1,
            // 1, 1).
            scale.x = scale.y;
            nail.m_NailCharacterLayer.transform.localScale = scale;
            scale = nail.m_NailStickersLayer.transform.localScale;
            scale.x = scale.y;
            nail.m_NailStickersLayer.transform.localScale = scale;

            // Mask width comes from the nail's own local x scale, applied to both layers before
            // the nail is saved.
            nail.m_NailCharacterLayer.SetWorldSpaceMaskWidth(nail.transform.localScale.x);
            nail.m_NailStickersLayer.SetWorldSpaceMaskWidth(nail.transform.localScale.x);

            nail.Save();
        }
    }

    private void PlayInitialInstructionSequenceVO()
    {
        // Plays the instruction lines with DELAY_BETWEEN_VOS, 5, between them.
        VOController.Instance.PlayVOSequence(VOConstants.DesignFlow_PlaceNails_InstructionsAll, false, true, DELAY_BETWEEN_VOS);
    }

    private void PlayConfirmNailApplicationVO()
    {
        // Confirmation line played when the whole hand is shown after placement, or by the
        // placement prompt timer.
        VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_ConfirmNailApplication", false, false, 0f));
    }

    private void PlayNextButtonVO()
    {
        // Voice line for the next button, played with its pulse hint when the NEXT_BUTTON timer
        // fires.
        VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NextButton", false, false, 0f));
    }
}
