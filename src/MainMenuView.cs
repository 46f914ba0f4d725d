/*
 * Runs the main menu screen. In Awake it builds a preview panel for a randomly chosen match-this
 * challenge, and it decides whether the remove-ads button or the store button is shown. Each time
 * the view loads, the "FROM" parameter picks one of three entry paths. A launch-like entry plays
 * the welcome voice lines. A plain return plays a return voice line with an interstitial or rating
 * prompt. Returning from a payoff with stars earned runs a coroutine that grows a star, plays the
 * medal payoff and then opens the designer-certificate view. m_ShowInterstitialFromPayoff carries
 * state from that payoff into OnFocusGain. Button taps arrive through OnNotify, and the settings
 * route goes through an age gate and is retried from Update until the flow manager accepts it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Extensions;

//
// MainMenuView -- Controller for the main menu
//
public class MainMenuView : InactivityView
{
    /// <summary>
    /// Values compared with parameters["FROM"] in OnViewLoaded. An entry from any of these four
    /// counts as a launch: it plays the welcome voice lines and the "Launch" interstitial instead
    /// of the return voice line.
    /// </summary>
    private const string FROM_INTRO_KEY = "INTRO";
    private const string FROM_NATIVE_MOVIE_PLAYER_KEY = "NATIVE_MOVIE_PLAYER";
    private const string FROM_DIALOG_PROMPT_KEY = "DIALOG_PROMPT";
    private const string FROM_ADVERTISEMENT_WARNING_KEY = "ADVERTISEMENT_WARNING";
    private const string FROM_ADVERTISEMENT_WARNING_IPHONE_KEY = "ADVERTISEMENT_WARNING_IPHONE";

    /// <summary>
    /// Used as the view name that enables the landscape button shift in OnViewLoaded. It is also
    /// the placement name passed for the more-apps button and for most interstitials.
    /// </summary>
    private const string MAIN_MENU_SCENE_NAME_LANDSCAPE = "MainMenu";

    private const int NUMBER_OF_STARS_FOR_UNLOCK_VO = 10;
    /// <summary>
    /// Gap passed to PlayVOSequence between consecutive explanation voice lines.
    /// </summary>
    private const float DELAY_BETWEEN_VOS = 5.0f;
    private const float DELAY_BETWEEN_WELCOME_AND_EXPLANATION_VOS = 10.0f;

    /// <summary>
    /// Local Y of the challenge preview panel inside m_MatchThisContainer. It only takes effect
    /// because it is set after the panel is parented.
    /// </summary>
    private const float MATCH_THIS_PANEL_Y_OFFSET = 10.0f;

    /// <summary>
    /// First star phase: the payoff star grows from zero to FINAL_STAR_SCALE over this time. It
    /// then holds for DURATION_BETWEEN_SCALES while its Animation plays, and shrinks back to zero
    /// over SHRINKING_STAR_SCALING_DURATION.
    /// </summary>
    private const float GROWING_STAR_SCALING_DURATION = .5f;
    private readonly Vector3 FINAL_STAR_SCALE = new Vector3(2.0f, 2.0f, 1.0f);
    private const float DURATION_BETWEEN_SCALES = 1f;
    private const float SHRINKING_STAR_SCALING_DURATION = .35f;

    /// <summary>
    /// Second star phase: the star is placed at LARGE_STAR_POSITION_OFFSET from the target star
    /// sprite, grows to LARGEST_STAR_HOLDER_SCALE, then settles at NORMAL_STAR_HOLDER_SCALE. Only x
    /// and y of these vectors are used; z always keeps the transform's current z.
    /// </summary>
    private const float GROWING_STAR_HOLDER_SCALING_DURATION = .5f;
    private readonly Vector3 LARGEST_STAR_HOLDER_SCALE = new Vector3(1.0f, 1.0f, 1.0f);
    private readonly Vector3 NORMAL_STAR_HOLDER_SCALE = new Vector3(.39f, .39f, 1.0f);
    private readonly Vector3 LARGE_STAR_POSITION_OFFSET = new Vector3(-1.9f, 1.4f, 1.0f);
    private const float SHRINKING_STAR_HOLDER_SCALING_DURATION = .35f;

    /// <summary>
    /// Time the real medal takes to travel from m_MedalInitialAnchor to m_MedalPayoffAnchor once
    /// its payoff animation calls back.
    /// </summary>
    private const float MEDAL_MOVE_DURATION = 1f;

    /// <summary>
    /// Confetti length in seconds; when m_ConfettiTimer runs out it calls m_ConfettiMaker.End.
    /// </summary>
    private const float CONFETTI_TIME = 2.5f;

    /// <summary>
    /// Added to the x of the album and settings buttons when the store button is hidden. For
    /// example, a button at x = 100 moves to 68, closing the gap the store button leaves.
    /// </summary>
    private const float PREMIUM_BUTTON_OFFSET_LANDSCAPE = -32f;

    /// <summary>
    /// Handle of the running payoff coroutine, kept so OnDestroy can stop it.
    /// </summary>
    private TelraTia.Extensions.StoppableCoroutine m_ChallengeAnimationCoroutine = null;

    public ConfettiMaker m_ConfettiMaker;
    public Animation m_MedalAppearAnimation;
    public Transform m_MedalInitialAnchor;
    public Transform m_MedalPayoffAnchor;
    public Transform m_PayoffStarTransform;
    public BoundedText m_PlayerTitle;
    public UIButton m_MatchThisButton;
    public UIButton m_FreeStyleButton;
    public GameObject m_MatchThisStarsHolder;
    public Medal m_Medal;
    public UIButton m_MedalButton;
    public UIButton m_StoreButton;
    public UIButton m_AlbumButton;
    public UIButton m_SettingsButton;
    /// <summary>
    /// Active only when the configuration allows it and nothing has been purchased; see Awake.
    /// </summary>
    public GameObject m_RemoveAdsButton;

    public GameObject m_MatchThisContainer;
    /// <summary>
    /// Instantiated once per view in CreateMatchThisPanel.
    /// </summary>
    public HandScrollDataItem m_MatchThisPanelPrefab;

    // Challenge nails
    public AlriLixAtlasData m_NailsAtlasData;

    /// <summary>
    /// Set when the title payoff starts and consumed in OnFocusGain after the certificate view.
    /// This defers the rating prompt or interstitial until the payoff flow is over.
    /// </summary>
    private bool m_ShowInterstitialFromPayoff = false;
    private bool m_ShowRemoveAdsButton = false;
    /// <summary>
    /// Set when the flow manager refused the settings action; Update clears it and calls
    /// GoToSettings again, so the request is retried every frame until accepted.
    /// </summary>
    private bool m_TriggerSettings = false;

    private List<AlriLix> m_StyleThatStarSprites = new List<AlriLix>();
    /// <summary>
    /// Star sprites under m_MatchThisStarsHolder, sorted by name in Awake. List index therefore
    /// equals fill order in UpdateChallengeStars and UpdateChallengeStarsMinusCurrent.
    /// </summary>
    private List<AlriLix> m_MatchThisStarSprites = new List<AlriLix>();
    private bool m_ShowStoreButton = true;

    /// <summary>
    /// True between the more-apps tapped and finished callbacks; while true, OnNotify ignores the
    /// settings button.
    /// </summary>
    private bool m_MoreAppsShowing = false;

    /// <summary>
    /// Copy of the medal shown at the payoff anchor with the next title's sprites; hidden again in
    /// OnMedalMovementComplete.
    /// </summary>
    private Medal m_TempMedalDuringPayoff;

    /// <summary>
    /// Started only by ShowConfetti and ticked by hand from Update, not by itself.
    /// </summary>
    private Timer m_ConfettiTimer;

    protected override void Awake()
    {
        base.Awake();

        // Sorting uses string comparison of GameObject names, so the order depends on naming. For
        // example "Star10" sorts before "Star2".
        m_MatchThisStarSprites.AddRange(m_MatchThisStarsHolder.GetComponentsInChildren<AlriLix>());
        m_StyleThatStarSprites.Sort(CompareToSpriteName);
        m_MatchThisStarSprites.Sort(CompareToSpriteName);

        // Runs in Awake, so a fresh random challenge is picked each time this view object is
        // created, not on each OnViewLoaded.
        CreateMatchThisPanel();

        if (m_PlayerTitle != null)
        {
            m_PlayerTitle.UpdateText(ChallengeManager.Instance.GetLocalizedPlayerTitle());
        }

        m_ConfettiTimer = new Timer(CONFETTI_TIME, false);
        m_ConfettiTimer.m_OnDone += m_ConfettiMaker.End;

        // At most one of the two purchase buttons is shown. With the config value true and nothing
        // bought, only remove-ads shows. With it false and nothing bought, only the store shows.
        // Once anything is bought, neither shows.
        m_ShowRemoveAdsButton = ConfigurationManager.Instance.GetBoolValue("MainMenu_PurchaseRemovesAds", true) &&
            !TelraTia.UnityIAP.StoreUtility.IsAnyProductPurchased();

        m_RemoveAdsButton.SetActive(m_ShowRemoveAdsButton);

        m_ShowStoreButton = !m_ShowRemoveAdsButton &&
            !TelraTia.UnityIAP.StoreUtility.IsAnyProductPurchased();

        m_StoreButton.gameObject.SetActive(m_ShowStoreButton);

        // The album view counter restarts every time the main menu is created.
        SaveManager.Instance.AlbumPhotoViewCount = 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Stops the payoff sequence so its later steps do not run against objects of a destroyed
        // view.
        if (m_ChallengeAnimationCoroutine != null)
        {
            m_ChallengeAnimationCoroutine.Stop();
            m_ChallengeAnimationCoroutine = null;
        }
    }

    protected override void Update()
    {
        base.Update();

        // The timer is only advanced here, so confetti ends only while this view keeps updating.
        if (m_ConfettiTimer != null)
        {
            m_ConfettiTimer.Update();
        }

        if (m_TriggerSettings)
        {
            // Cleared before the call because GoToSettings sets it again when the action is
            // refused.
            m_TriggerSettings = false;

            GoToSettings();
        }
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        // Refreshes store product state on every view load.
        TelraTia.UnityIAP.StoreUtility.RefreshAllProducts();


        // Shifts the album and settings buttons left only in the landscape main menu view and only
        // when the store button is hidden.
        if (!m_ShowStoreButton &&
            FlowManager.Instance.CurrentView.name == MAIN_MENU_SCENE_NAME_LANDSCAPE)
        {
            // Move left
            Vector3 newPosition = m_AlbumButton.gameObject.transform.localPosition;
            newPosition.x += PREMIUM_BUTTON_OFFSET_LANDSCAPE;
            m_AlbumButton.gameObject.transform.localPosition = newPosition;

            // Move left
            newPosition = m_SettingsButton.gameObject.transform.localPosition;
            newPosition.x += PREMIUM_BUTTON_OFFSET_LANDSCAPE;
            m_SettingsButton.gameObject.transform.localPosition = newPosition;
        }

        // The two event subscriptions here are balanced by the unsubscriptions in OnViewClosed;
        // keep both sides in step.
        TelraTia.MoreApps.MoreAppsManager.Instance.ShowMoreAppsButton(MAIN_MENU_SCENE_NAME_LANDSCAPE, "Prefabs/MoreApps/MoreAppsButtonMainMenu", null);
        TelraTia.MoreApps.MoreAppsManager.Instance.OnMoreAppsTapped += MoreAppsTappedCallback;
        TelraTia.MoreApps.MoreAppsManager.Instance.OnMoreAppsFinished += MoreAppsFinishedCallback;


        GenericFunctions.UnloadInGame();

        // Without a "FROM" entry, none of the voice, star or ad logic below runs; only the
        // first-launch flag and hand picture handling at the end do.
        if (parameters.ContainsKey("FROM"))
        {
            bool noInterstitialShown = false;

            // Launch-like entry: welcome voices, a static star and medal display, and the "Launch"
            // interstitial. Setting noInterstitialShown makes the closing block skip the return
            // voice line and a second NoMedalPayoff.
            if (parameters["FROM"].Equals(FROM_INTRO_KEY) ||
                parameters["FROM"].Equals(FROM_DIALOG_PROMPT_KEY) ||
                parameters["FROM"].Equals(FROM_ADVERTISEMENT_WARNING_KEY) ||
                parameters["FROM"].Equals(FROM_ADVERTISEMENT_WARNING_IPHONE_KEY))
            {
                PlayWelcomeVO();

                noInterstitialShown = true;
                NoMedalPayoff();
                Landano.Advertisements.AdvertisementHelper.ShowInterstitial("Launch", 0f);
            }
            else if (parameters["FROM"].ToString() == "HAND_NAIL_SELECTION" ||
                     parameters["FROM"].ToString() == "HAND_NAIL_SELECTION_IPHONE")
            {
                Landano.Advertisements.AdvertisementHelper.ShowInterstitial("HomeButton", 0f);
            }
            else if (parameters["FROM"].ToString() == "HAND_PAYOFF" ||
                     parameters["FROM"].ToString() == "HAND_PAYOFF_IPHONE")
            {
                // The animated title payoff plays only if stars were earned and the "MAIN_MENU_"
                // payoff state is not yet saved. Saving it right away makes a later return take
                // the static branch instead.
                if (ChallengeManager.Instance.NumberOfStarsEarned > 0 &&
                    !ChallengeManager.Instance.HasPlayerTitlePayoffPlayed("MAIN_MENU_"))
                {
                    m_ChallengeAnimationCoroutine = this.StartStoppableCoroutine(CompletedChallengeAnimation(), true);
                    m_ShowInterstitialFromPayoff = true;
                    ChallengeManager.Instance.SavePlayerTitlePayoffState("MAIN_MENU_", true);
                }
                else
                {
                    // Static path: stars and medal are drawn directly. The rating popup takes
                    // precedence, and the interstitial is requested only when TriggerPopup returns
                    // false.
                    NoMedalPayoff();
                    VOController.Instance.StopVO(true);
                    VOController.Instance.PlayVO(new VOController.sVOInfo("MainMenu_Return", false, true, 30.0f));

                    if (!RateThisAppManager.Instance.TriggerPopup())
                    {
                        Landano.Advertisements.AdvertisementHelper.ShowInterstitial(MAIN_MENU_SCENE_NAME_LANDSCAPE, 0f);
                    }
                }
            }
            else if (SaveManager.Instance.ShouldTryRateThisApp)
            {
                if (parameters["FROM"].ToString() == "GALLERY" ||
                    parameters["FROM"].ToString() == "GALLERY_IPHONE")
                {
                    // Cleared before trying the prompt, so a gallery return tries it at most once
                    // per freestyle tap.
                    SaveManager.Instance.ShouldTryRateThisApp = false;

                    if (!RateThisAppManager.Instance.TriggerPopup())
                    {
                        Landano.Advertisements.AdvertisementHelper.ShowInterstitial(MAIN_MENU_SCENE_NAME_LANDSCAPE, 0f);
                    }
                }
            }

            // Every entry except launch-like and payoff ones gets the static stars and the return
            // voice line here. Payoff entries handle their own voice line or animation above.
            if (!noInterstitialShown && parameters["FROM"].ToString() != "HAND_PAYOFF" &&
                                        parameters["FROM"].ToString() != "HAND_PAYOFF_IPHONE")
            {
                NoMedalPayoff();
                VOController.Instance.StopVO(true);
                VOController.Instance.PlayVO(new VOController.sVOInfo("MainMenu_Return", false, true, 30.0f));
            }
        }

        // Marks that the first launch has now reached the main menu.
        if (SaveManager.Instance.IsFirstTimeLaunchingApp)
        {
            SaveManager.Instance.IsFirstTimeLaunchingApp = false;
        }

        PersistantObjectManager.Instance.UnloadHandPicture();
    }

    protected override void OnViewClosed()
    {
        base.OnViewClosed();

        VOController.Instance.StopVO(true);

        // Hides the more-apps button and drops the handlers added in OnViewLoaded, so callbacks
        // stop reaching a closed view.
        TelraTia.MoreApps.MoreAppsManager.Instance.HideMoreAppsButtonImmediately(true);
        TelraTia.MoreApps.MoreAppsManager.Instance.OnMoreAppsTapped -= MoreAppsTappedCallback;
        TelraTia.MoreApps.MoreAppsManager.Instance.OnMoreAppsFinished -= MoreAppsFinishedCallback;
    }

    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // Shows the more-apps button again when the menu regains focus, for example after
        // returning from another view.
        TelraTia.MoreApps.MoreAppsManager.Instance.ShowMoreAppsButton(MAIN_MENU_SCENE_NAME_LANDSCAPE, "Prefabs/MoreApps/MoreAppsButtonMainMenu", null);

        // Runs once after the certificate view that the payoff opened: rating popup first,
        // interstitial only if no popup was shown, then the flag is cleared.
        if (FlowManager.Instance.LastActiveViewKey.CompareTo("DESIGNER_CERTIFICATE") == 0 && m_ShowInterstitialFromPayoff)
        {
            if (!RateThisAppManager.Instance.TriggerPopup())
            {
                Landano.Advertisements.AdvertisementHelper.ShowInterstitial(MAIN_MENU_SCENE_NAME_LANDSCAPE, 0f);
            }

            m_ShowInterstitialFromPayoff = false;
        }
    }

    protected override void InactivityBehaviour(string timerName)
    {
        base.InactivityBehaviour(timerName);

        // Only the choose-activity timer triggers a voice line here. That timer is switched off by
        // PlayWelcomeVO and back on by EnableChooseActivityPrompt.
        if (timerName.Equals(InactivityTimerName.MAIN_MENU_CHOOSE_ACTIVITY_PROMPT_VO))
        {
            VOController.Instance.PlayVO(new VOController.sVOInfo("MainMenu_ChooseActivityPrompt"));
        }
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Each branch only records telemetry and sets shared game state; the first button whose
        // IsFired check passes wins.
        if (subject is UIButton)
        {
            if (m_MatchThisButton.IsFired(subject, args))
            {
                Telemetry.MainMenuGame_Mode("Match This");

                PersistantObjectManager.Instance.GameMode = GameEnums.eActivityId.MATCH_THIS;
                PersistantObjectManager.Instance.HandMode = GameEnums.eHandType.MODEL;
            }
            else if (m_FreeStyleButton.IsFired(subject, args))
            {
                // Freestyle arms the rating prompt for the next gallery return, and the album
                // button disarms it.
                SaveManager.Instance.ShouldTryRateThisApp = true;

                Telemetry.MainMenuGame_Mode("Freestyle");
                Telemetry.FreeStylefreestyle_Timer_Start();

                // Resets the current challenge before freestyle mode is set.
                ChallengeManager.Instance.ResetCurrentChallenge();

                PersistantObjectManager.Instance.GameMode = GameEnums.eActivityId.FREE_STYLE;
                PersistantObjectManager.Instance.HandMode = GameEnums.eHandType.MODEL;
            }
            else if (m_MedalButton.IsFired(subject, args))
            {
                Telemetry.MainMenuStar_Tap();
            }
            else if (m_StoreButton.IsFired(subject, args))
            {
                Telemetry.IAP_Store_Served("Main Menu");
            }
            else if (m_AlbumButton.IsFired(subject, args))
            {
                SaveManager.Instance.ShouldTryRateThisApp = false;

                Telemetry.Album("Main Menu");
            }
            else if (m_SettingsButton.IsFired(subject, args) && !m_MoreAppsShowing)
            {
                SingletonComponent<TouchManager>.Instance.CancelAllTouches();

                var ageGate = new TelraTia.AgeGates.AgeGateBuilder();

                ageGate.ShowLeavingAgeGate = true;

                ageGate.Succeeded += GoToSettings;

                ageGate.ShowAgeGate();
            }
        }
    }

    private void GoToSettings()
    {
        // Picks the iPhone 16:9 variant of the settings action by screen ratio. A false result
        // from TriggerAction leaves m_TriggerSettings set so Update retries on the next frame.
        string destination = GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9 ?
                                                "GO_TO_SETTINGS_IPHONE" :
                                                "GO_TO_SETTINGS";

        m_TriggerSettings = !FlowManager.Instance.TriggerAction(destination);
    }

    /// <summary>
    /// Shows current progress without animation: redraws all stars, sets the medal to the current
    /// title, and starts menu music.
    /// </summary>
    private void NoMedalPayoff()
    {
        UpdateChallengeStars();
        m_Medal.SetSpritesByPlayerTitle(ChallengeManager.Instance.GetPlayerTitle());

        AudioManager.Instance.PlayMenuMusic();
    }

    private IEnumerator CompletedChallengeAnimation()
    {
        // With more than one star earned, the medal first shows the next title, clamped to the
        // last enum value. For example, with 5 titles and the current one at index 4, 4 + 1 clamps
        // to 4. MedalAnimation later resets m_Medal to the current title.
        if (ChallengeManager.Instance.NumberOfStarsEarned > 1)
        {
            GameEnums.ePlayerTitle playerTitle = ChallengeManager.Instance.GetPlayerTitle();
            m_Medal.SetSpritesByPlayerTitle((GameEnums.ePlayerTitle)Mathf.Clamp((int)playerTitle + 1, 0, Enum.GetValues(typeof(GameEnums.ePlayerTitle)).Length - 1));
        }

        PulseObject freeStylePulse = m_FreeStyleButton.GetComponent<PulseObject>();
        PulseObject matchThisPulse = m_MatchThisButton.GetComponent<PulseObject>();

        // Button pulsing is paused for the whole payoff and turned back on in
        // OnMedalMovementComplete.
        freeStylePulse.enabled = false;
        matchThisPulse.enabled = false;

        // Redraws the stars but leaves the most recently earned one untouched, and uses that
        // sprite's index as the star's destination.
        Transform currentStarHolder = m_MatchThisStarSprites[UpdateChallengeStarsMinusCurrent()].transform;
        Animation starAnimation = m_PayoffStarTransform.GetComponent<Animation>();
        // The payoff star starts at the container's x and y with zero scale, keeping its own z.
        m_PayoffStarTransform.position = new Vector3(m_MatchThisContainer.transform.position.x, m_MatchThisContainer.transform.position.y, m_PayoffStarTransform.position.z);
        m_PayoffStarTransform.localScale = new Vector3(0f, 0f, m_PayoffStarTransform.localScale.z);

        m_PayoffStarTransform.gameObject.SetActive(true);

        // Waits one frame after activating the star before the sound and first tween start.
        yield return null;

        // Play the star sound effect
        AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_Menu_NewCuteStar");

        // Scale the star up
        PersistantObjectManager.Instance.TransitionController.Reposition(m_PayoffStarTransform, m_PayoffStarTransform.position, m_PayoffStarTransform.position,
                                                                         m_PayoffStarTransform.rotation, m_PayoffStarTransform.rotation,
                                                                         new Vector3(0f, 0f, m_PayoffStarTransform.localScale.z), new Vector3(FINAL_STAR_SCALE.x, FINAL_STAR_SCALE.y, m_PayoffStarTransform.localScale.z),
                                                                         GROWING_STAR_SCALING_DURATION, null, null,
                                                                         InterpolationAnimation.EaseInOutType.Quad);
        // Each wait matches the duration of the tween just started, so the next step starts only
        // when the previous scale change has finished.
        yield return new WaitForSeconds(GROWING_STAR_SCALING_DURATION);

        starAnimation.Play();

        yield return new WaitForSeconds(DURATION_BETWEEN_SCALES);

        // Scale the star down
        PersistantObjectManager.Instance.TransitionController.Reposition(m_PayoffStarTransform, m_PayoffStarTransform.position, m_PayoffStarTransform.position,
                                                                         m_PayoffStarTransform.rotation, m_PayoffStarTransform.rotation,
                                                                         new Vector3(FINAL_STAR_SCALE.x, FINAL_STAR_SCALE.y, m_PayoffStarTransform.localScale.z), new Vector3(0f, 0f, m_PayoffStarTransform.localScale.z),
                                                                         SHRINKING_STAR_SCALING_DURATION, null, null,
                                                                         InterpolationAnimation.EaseInOutType.Quad);

        yield return new WaitForSeconds(SHRINKING_STAR_SCALING_DURATION);

        // Make the medal represent the bravo_aces star
        MedalAnimation();

        // Move the star to the main menu star
        m_PayoffStarTransform.position = new Vector3(currentStarHolder.position.x + LARGE_STAR_POSITION_OFFSET.x, currentStarHolder.position.y + LARGE_STAR_POSITION_OFFSET.y, m_PayoffStarTransform.position.z);
        m_PayoffStarTransform.localScale = new Vector3(0f, 0f, m_PayoffStarTransform.localScale.z);
        PersistantObjectManager.Instance.TransitionController.Reposition(m_PayoffStarTransform, m_PayoffStarTransform.position, m_PayoffStarTransform.position,
                                                                         m_PayoffStarTransform.rotation, m_PayoffStarTransform.rotation,
                                                                         m_PayoffStarTransform.localScale, new Vector3(LARGEST_STAR_HOLDER_SCALE.x, LARGEST_STAR_HOLDER_SCALE.y, m_PayoffStarTransform.localScale.z),
                                                                         GROWING_STAR_HOLDER_SCALING_DURATION, null, null,
                                                                         InterpolationAnimation.EaseInOutType.Quad);

        yield return new WaitForSeconds(GROWING_STAR_HOLDER_SCALING_DURATION);

        // Scale the star down
        PersistantObjectManager.Instance.TransitionController.Reposition(m_PayoffStarTransform, m_PayoffStarTransform.position, m_PayoffStarTransform.position,
                                                                        m_PayoffStarTransform.rotation, m_PayoffStarTransform.rotation,
                                                                        m_PayoffStarTransform.localScale, new Vector3(NORMAL_STAR_HOLDER_SCALE.x, NORMAL_STAR_HOLDER_SCALE.y, m_PayoffStarTransform.localScale.z),
                                                                        SHRINKING_STAR_HOLDER_SCALING_DURATION, null, null,
                                                                        InterpolationAnimation.EaseInOutType.Quad);

        yield return new WaitForSeconds(SHRINKING_STAR_HOLDER_SCALING_DURATION);

        // The final redraw fills in the star sprite that UpdateChallengeStarsMinusCurrent held
        // back, then hides the payoff star.
        UpdateChallengeStars();
        m_PayoffStarTransform.gameObject.SetActive(false);
    }

    private void MedalAnimation()
    {
        // Leaves the copy at the payoff anchor showing the next title, one unit further in z. The
        // real medal is reset to the old title and moved to the initial anchor to play its payoff.
        if (m_Medal != null)
        {
            GameEnums.ePlayerTitle oldTitle = ChallengeManager.Instance.GetPlayerTitle();

            m_TempMedalDuringPayoff = (Medal)Instantiate(m_Medal, m_MedalPayoffAnchor.transform.position, Quaternion.identity);
            m_TempMedalDuringPayoff.m_IsChallengeSelectionMedal = false;
            m_TempMedalDuringPayoff.transform.position += new Vector3(0, 0, 1);
            m_TempMedalDuringPayoff.transform.parent = transform;
            m_TempMedalDuringPayoff.gameObject.layer = LayerMask.NameToLayer("UI");
            // Same clamp as in CompletedChallengeAnimation: the copy shows the title after
            // oldTitle, never past the last enum value.
            m_TempMedalDuringPayoff.SetSpritesByPlayerTitle((GameEnums.ePlayerTitle)Mathf.Clamp((int)oldTitle + 1, 0, Enum.GetValues(typeof(GameEnums.ePlayerTitle)).Length - 1));
            // For DESIGNER_TITLE_01 the copy stays hidden, and confetti plays instead further
            // down.
            m_TempMedalDuringPayoff.gameObject.SetActive(oldTitle != GameEnums.ePlayerTitle.DESIGNER_TITLE_01);
            m_Medal.SetSpritesByPlayerTitle(oldTitle);

            m_Medal.transform.position = m_MedalInitialAnchor.transform.position;
            m_Medal.m_StarSprite.gameObject.SetActive(true);


            // MoveMedalAfterPayoff is passed as the callback of the medal's payoff animation.
            m_Medal.PlayMedalPayoffAnimation(MoveMedalAfterPayoff);
            m_Medal.PlayDesignerTitleVO();

            if (m_MedalAppearAnimation != null)
            {
                m_MedalAppearAnimation.gameObject.SetActive(true);
                m_MedalAppearAnimation.Play();
            }

            m_Medal.m_StarSprite.gameObject.SetActive(true);

            // Reports whatever GetPlayerTitle returns at this point of the payoff.
            Telemetry.MatchThismatchthis_Title_Awarded(ChallengeManager.Instance.GetPlayerTitle().ToString());

            if (oldTitle == GameEnums.ePlayerTitle.DESIGNER_TITLE_01)
            {
                ShowConfetti();
            }
        }
    }

    private void MoveMedalAfterPayoff()
    {
        // Tweens the medal from the initial anchor to the payoff anchor over MEDAL_MOVE_DURATION,
        // then calls OnMedalMovementComplete.
        PersistantObjectManager.Instance.TransitionController.Reposition(m_Medal.transform, m_MedalInitialAnchor, m_MedalPayoffAnchor, MEDAL_MOVE_DURATION, null, OnMedalMovementComplete, InterpolationAnimation.EaseInOutType.Quad);
    }

    /// <summary>
    /// Ends the medal part of the payoff: pulses back on, temporary objects hidden, menu music. It
    /// then opens the certificate view, whose return OnFocusGain handles through
    /// m_ShowInterstitialFromPayoff.
    /// </summary>
    private void OnMedalMovementComplete()
    {
        PulseObject freeStylePulse = m_FreeStyleButton.GetComponent<PulseObject>();
        PulseObject matchThisPulse = m_MatchThisButton.GetComponent<PulseObject>();

        freeStylePulse.enabled = true;
        matchThisPulse.enabled = true;

        m_MedalAppearAnimation.gameObject.SetActive(false);
        m_TempMedalDuringPayoff.gameObject.SetActive(false);

        AudioManager.Instance.PlayMenuMusic();

        FlowManager.Instance.TriggerAction("GO_TO_DESIGNER_CERTIFICATE");
    }

    private void ShowConfetti()
    {
        // A call while confetti is already running does nothing, so the effect is not restarted
        // midway.
        if (!m_ConfettiTimer.IsStarted)
        {
            m_ConfettiMaker.Begin();
            m_ConfettiTimer.Start();
        }
    }

    /// <summary>
    /// Counts match-this challenges at ADVANCED (a) and BASIC (b). While walking the sprites, the
    /// sprite reached when a + b equals 1 is left as is, its index is kept, and the counts are
    /// zeroed. For example, a = 1, b = 2 and five sprites gives CuteStarSmall, StarActive,
    /// untouched, StarEmpty, StarEmpty, and returns 2. With no stars, or more stars than sprites, 1
    /// is never hit and 0 is returned.
    /// </summary>
    private int UpdateChallengeStarsMinusCurrent()
    {
        int numberOfSpritesToChange = 0;
        int numberToSubtract = 0;
        int numberOfBasicSprites = 0;

        for (int i = 0; i < ChallengeManager.Instance.Challenges.Count; i++)
        {
            if (ChallengeManager.Instance.Challenges[i].ChallengeGameMode == GameEnums.eActivityId.MATCH_THIS &&
                ChallengeManager.Instance.Challenges[i].CompletionState == Challenge.eCompletionState.ADVANCED)
            {
                ++numberOfSpritesToChange;
            }
            else if (ChallengeManager.Instance.Challenges[i].ChallengeGameMode == GameEnums.eActivityId.MATCH_THIS &&
                     ChallengeManager.Instance.Challenges[i].CompletionState == Challenge.eCompletionState.BASIC)
            {
                ++numberOfBasicSprites;
            }
        }

        for (int i = 0; i < m_MatchThisStarSprites.Count; i++)
        {
            if (numberOfSpritesToChange + numberOfBasicSprites == 1)
            {
                numberToSubtract = i;
                numberOfSpritesToChange = numberOfBasicSprites = 0;
            }
            else if (numberOfSpritesToChange > 0)
            {
                --numberOfSpritesToChange;
                m_MatchThisStarSprites[i].SwitchSprite("CuteStarSmall");
            }
            else if (numberOfBasicSprites > 0)
            {
                --numberOfBasicSprites;
                m_MatchThisStarSprites[i].SwitchSprite("StarActive");
            }
            else
            {
                m_MatchThisStarSprites[i].SwitchSprite("StarEmpty");
            }
        }

        return numberToSubtract;
    }

    private void UpdateChallengeStars()
    {
        // Counts advanced and basic match-this challenges; challenges of other modes and other
        // completion states are ignored.
        int numberOfBravoAcesSprites = 0;
        int numberOfAceStarsSprites = 0;

        for (int i = 0; i < ChallengeManager.Instance.Challenges.Count; i++)
        {
            if (ChallengeManager.Instance.Challenges[i].ChallengeGameMode == GameEnums.eActivityId.MATCH_THIS)
            {
                if (ChallengeManager.Instance.Challenges[i].CompletionState == Challenge.eCompletionState.BASIC)
                {
                    ++numberOfAceStarsSprites;
                }
                else if (ChallengeManager.Instance.Challenges[i].CompletionState == Challenge.eCompletionState.ADVANCED)
                {
                    ++numberOfBravoAcesSprites;
                }
            }
        }

        // Fills sprites in list order: advanced first, then basic, then empty. For example, a = 1
        // and b = 2 over five sprites gives CuteStarSmall, StarActive, StarActive, StarEmpty,
        // StarEmpty. Counts beyond the sprite count are not shown.
        for (int i = 0; i < m_MatchThisStarSprites.Count; i++)
        {
            if (numberOfBravoAcesSprites > 0)
            {
                --numberOfBravoAcesSprites;
                m_MatchThisStarSprites[i].SwitchSprite("CuteStarSmall");
            }
            else if (numberOfAceStarsSprites > 0)
            {
                --numberOfAceStarsSprites;
                m_MatchThisStarSprites[i].SwitchSprite("StarActive");
            }
            else
            {
                m_MatchThisStarSprites[i].SwitchSprite("StarEmpty");
            }
        }
    }

    private static int CompareToSpriteName(AlriLix spriteA, AlriLix spriteB)
    {
        // string.CompareTo compares with culture rules, not by ordinal order.
        return spriteA.name.CompareTo(spriteB.name);
    }

    private void PlayWelcomeVO()
    {
        // Each welcome line plays once per session, tracked in Single_Session_VOs. The
        // choose-activity timer is switched off only when the first line plays.
        if (!VOConstants.Single_Session_VOs["MainMenu_Welcome01"])
        {
            EnableInactivityTimer(InactivityTimerName.MAIN_MENU_CHOOSE_ACTIVITY_PROMPT_VO, false);
            VOController.Instance.PlayVO(new VOController.sVOInfo("MainMenu_Welcome01", false, true, 0f, null));

            VOConstants.Single_Session_VOs["MainMenu_Welcome01"] = true;
        }

        if (!VOConstants.Single_Session_VOs["MainMenu_Welcome02"])
        {
            VOController.Instance.PlayVO(new VOController.sVOInfo("MainMenu_Welcome02", true, 
                                                                  false, 0f, null));

            VOConstants.Single_Session_VOs["MainMenu_Welcome02"] = true;
        }

        // Runs even when both welcome lines were already played; it decides on its own whether
        // anything is left to play.
        PlayExplanationVOSequence();
    }

    private void EnableChooseActivityPrompt()
    {
        // Completion hook of the explanation sequence; it lets the inactivity timer prompt the
        // player again.
        EnableInactivityTimer(InactivityTimerName.MAIN_MENU_CHOOSE_ACTIVITY_PROMPT_VO, true);
    }

    private void PlayExplanationVOSequence()
    {
        bool playExplanations = false;

        // Find out if any explanations have been played yet.  If they all have been then don't play them again
        foreach (string voName in VOConstants.Mainmenu_AllExplanations)
        {
            // Keys missing from Single_Session_VOs do not count as unplayed. If any listed line is
            // present and unplayed, the whole list is replayed.
            if (VOConstants.Single_Session_VOs.ContainsKey(voName) &&
                !VOConstants.Single_Session_VOs[voName])
            {
                playExplanations = true;
                break;
            }
        }

        if (playExplanations)
        {
            // EnableChooseActivityPrompt is passed as the sequence's final callback. When nothing
            // is left to play it is never called from here.
            VOController.Instance.PlayVOSequence(VOConstants.Mainmenu_AllExplanations, true, false, DELAY_BETWEEN_VOS, 0f, null, EnableChooseActivityPrompt);

            // Every line is marked played as soon as the sequence is queued, not as each one
            // finishes.
            foreach (string voName in VOConstants.Mainmenu_AllExplanations)
            {
                //  Mark this VO has played
                VOConstants.SetSingleSessionVOAsPlayed(voName, true);
            }
        }
    }

    private void CreateMatchThisPanel()
    {
        // Loads the scroll item asset manager for the nail setup below; it is unloaded again
        // before the skin tone is applied.
        PersistantObjectManager.Instance.LoadScrollItemAssetManager();

        // Random.Range with int bounds excludes the upper bound, so the index falls in 0 to Count
        // - 1.
        Challenge challenge = ChallengeManager.Instance.MatchThisChallenges[UnityEngine.Random.Range(0, ChallengeManager.Instance.MatchThisChallenges.Count)];

        HandScrollDataItem match = (HandScrollDataItem)Instantiate(m_MatchThisPanelPrefab);
        // The panel's name and ItemId are both set to the challenge name, which also selects the
        // atlas sprite and nail prefabs.
        match.name = match.ItemId = challenge.ChallengeName;
        match.transform.parent = m_MatchThisContainer.transform;
        match.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        match.transform.localPosition = new Vector3(0.0f, MATCH_THIS_PANEL_Y_OFFSET, 0.0f); // Position has to be set after becoming a child

        GameObject nailObjectPrefab = null, challengeNail = null;

        // If the panel has a nail texture and an atlas is assigned, a single atlas sprite replaces
        // the per-finger nails and the anchors are hidden.
        if (match.m_NailsTexture != null && m_NailsAtlasData != null)
        {
            match.m_NailAnchors.SetActive(false);

            match.m_NailsTexture.gameObject.SetActive(true);
            match.m_NailsTexture.SwitchCollectionAndSprite(m_NailsAtlasData, challenge.ChallengeName);
        }
        else
        {
            for (int i = 0; i < match.m_Anchors.Length; i++)
            {
                // Anchor i is paired with the i-th eFingerType value in ascending value order, so
                // anchor order must follow that enum.
                GameEnums.eFingerType currentFingerType = (GameEnums.eFingerType)Enum.GetValues(typeof(GameEnums.eFingerType)).GetValue(i);

                // Looks first for a challenge-specific nail prefab named challenge name plus
                // finger name, then for the generic one for that finger. If neither exists, the
                // anchor stays empty.
                nailObjectPrefab = Resources.Load("Prefabs/Challenges/PreviewWindows/Nails/" + challenge.ChallengeName +
                                                                                  currentFingerType.ToString()) as GameObject;

                // If the challenge has no unique finger then just pull from the more generic nail set
                if (nailObjectPrefab == null)
                {
                    nailObjectPrefab = Resources.Load("Prefabs/Challenges/PreviewWindows/Nails/" + currentFingerType.ToString()) as GameObject;
                }

                if (nailObjectPrefab != null)
                {
                    challengeNail = (GameObject)Instantiate(nailObjectPrefab);
                    challengeNail.transform.parent = match.m_Anchors[i];
                    challengeNail.transform.localPosition = Vector3.zero;
                    challengeNail.transform.localRotation = Quaternion.identity;
                    // Nails are shrunk to a tenth of their size on x and y to fit the preview
                    // anchors.
                    challengeNail.transform.localScale = new Vector3(.1f, .1f, 1.0f);

                    Nail nail = (Nail)challengeNail.GetComponent<Nail>();

                    if (nail != null)
                    {
                        challenge.ApplyChallengeOnNail(nail, null, currentFingerType, false);

                        // Change nail layer to prevent it from being colored on Title ceremony
                        foreach (Transform child in nail.GetComponentsInChildren<Transform>())
                        {
                            child.gameObject.layer = LayerMask.NameToLayer("UI");
                        }
                    }
                }
            }
        }

        PersistantObjectManager.Instance.UnloadScrollItemAssetManager();
        // Applies the saved skin tone after all nails are placed.
        match.SetSkinTone(SaveManager.Instance.SkinToneIndex);
    }

    private void MoreAppsTappedCallback()
    {
        // Set while the more-apps screen is open so OnNotify ignores the settings button;
        // MoreAppsFinishedCallback clears it.
        m_MoreAppsShowing = true;
    }

    private void MoreAppsFinishedCallback()
    {
        m_MoreAppsShowing = false;
    }
}
