/*
 * Builds the challenge picker for the Match This or Style That activity. On load it creates one
 * scroll item per challenge, using a challenge-specific prefab from Resources when one exists.
 * Each item gets a large star and a small pagination star in a centred bottom row, both matching
 * its completion state. It then feeds the items to the scroll controller, fades the white flash
 * out, snaps to a just-completed challenge, plays the explanation VO once per session and starts a
 * timer, ticked by Update unless paused, to scroll to the first uncompleted challenge. Subclasses
 * style each item through OnChallengeLoaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeSelectionView : InactivityView
{
	#region Consts
	protected const string EMPTY_STAR_SPRITE_NAME = "EmptyStarMedium";
	protected const string BASIC_STAR_SPRITE_NAME = "StarMedium";
	protected const string ADVANCED_STAR_SPRITE_NAME = "CuteStarMedium";

	protected const string EMPTY_STAR_SPRITE_NAME_SMALL = "StarEmpty";
	protected const string BASIC_STAR_SPRITE_NAME_SMALL = "StarActive";
	protected const string ADVANCED_STAR_SPRITE_NAME_SMALL = "CuteStarSmall";

	protected const float BOTTOM_STAR_OFFSET = 40f; // Space between the star at the bottom of ui.
	private const float SELECTION_VO_DELAY = 3f; // When entering, wait this time before playing vo.
	private const float SELECTION_VO_PART2_DELAY = 2f; // Wait for the second part of the explanation vo.

	private const float PAYOFF_MAX_SIZE = 2f; // Size of star when completing big star payoff.
	private const float PAYOFF_MAX_TIME = .75f; // Star gets from initial to max size in this time period.
	private const float PAYOFF_FINAL_SIZE = 1.15f; // Size back to;
	private const float PAYOFF_FINAL_TIME = .4f; // Star gets from max to final size in this time period.
	private const float PAYOFF_INITIAL_WAIT_TIME = 1f; // After fireworks, wait for this amount of time before enlarging star.

	private const float FADE_IN_TIME = 1f; // When entering, full screen image fades to alpha 0.

	private const float SCROLL_TO_VELOCITY = 1800f; // When scrolling to new challenge.
	private const float CONFETTI_TIME = 2.5f; // Particles get destoryed after this amout of time.
	#endregion // Consts

	#region Variables
	protected List<UnityEngine.GameObject> m_BottomStars = new List<UnityEngine.GameObject>();
	public GameEnums.eActivityId m_Activity;
	public ScrollItemController m_ScrollItemController;
	public ScrollData m_ScrollData;
	public ScrollDataItem m_ScrollDataItemPrefab;
	public UnityEngine.GameObject m_BottomStarPrefab;
	public UnityEngine.Transform m_BottomStarContainer;
	public ChallengeSelectionItemManager m_ChallengeSelectionItemManager;
	public MeshRenderer m_Flash;
	public Medal m_Medal;

	public UIButton m_TutorialButton;

	protected List<Challenge> m_Challenges;
	protected string[] m_SelectChallengeVOs;

	/// <summary>
	/// Name of the first challenge still in state NONE, found in OnViewLoaded; while empty, the
	/// delayed scroll is not started.
	/// </summary>
	private string m_ChallengeToScrollTo = string.Empty;
	/// <summary>
	/// Created by Start or OnViewLoaded, whichever comes first; both give it one second, the same
	/// as FADE_IN_TIME, so the scroll begins as the flash fade ends.
	/// </summary>
	private Timer m_ScrollDelayTimer;
	private Medal m_TempMedalDuringPayoff;

	[SerializeField]
	private GameObject m_Title;
	[SerializeField]
	private GameObject m_MedalTitle;

	/// <summary>
	/// Maps challenge name to the big star GameObject on its item. Dictionary.Add throws on a
	/// repeated name, so challenge names must be unique and items built only once per view.
	/// </summary>
	private Dictionary<string, object> m_BigStarMapping = new Dictionary<string, object>();
	#endregion // Variables

	#region MonoBehaviour Functions
	protected override void Start()
	{
		base.Start();

		if (m_ScrollDelayTimer == null)
		{
			m_ScrollDelayTimer = new Timer(1f, false);
			m_ScrollDelayTimer.m_OnDone += ScrollToItem;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_ScrollDelayTimer != null)
		{
			// Detaches the handler so the timer no longer calls ScrollToItem on this destroyed
			// view.
			m_ScrollDelayTimer.m_OnDone -= ScrollToItem;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		// Ticking the timer only after the pause check holds the delayed scroll back while the
		// game is paused.
		if (m_ScrollDelayTimer != null)
		{
			m_ScrollDelayTimer.Update();
		}
	}
	#endregion // MonoBehaviour Functions

	#region ISubject Functions
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		// The null check lets views without a tutorial button skip the help telemetry.
		if (m_TutorialButton != null && m_TutorialButton.IsFired(subject, args))
		{
			Telemetry.MatchThismatchthis_Help();
		}
	}
	#endregion // ISubject Functions

	#region FlowerControllerView Functions
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);

		PersistantObjectManager.Instance.UnloadControllers();
		PersistantObjectManager.Instance.UnloadGameUI();

		// Get previous challenge completion state (the challenge that just got completed);
		Challenge.eCompletionState previousState = Challenge.eCompletionState.NONE;
		// A just-completed challenge arrives with its state from before completion, and that older
		// state is what its stars show instead of the current one.
		if (parameters.ContainsKey("PREVIOUS_STATE"))
		{
			previousState = (Challenge.eCompletionState)parameters["PREVIOUS_STATE"];
		}

		// Create a UI manicure for each challenge.
		if (m_Activity == GameEnums.eActivityId.MATCH_THIS)
		{
			m_Challenges = ChallengeManager.Instance.MatchThisChallenges;
		}
		else if (m_Activity == GameEnums.eActivityId.STYLE_THAT)
		{
			m_Challenges = ChallengeManager.Instance.StyleThatChallenges;
		}
		else
		{
			// Any other activity stops here, before any item, star, fade, VO, scroll timer or menu
			// music is set up.
			Debug.LogWarning("Free Style selected in Challenge Selection View!");
			return;
		}

		// Load specific prefab for the challenge.
		Challenge challengeJustCompleted = null;
		if (parameters.ContainsKey("SELECTION_PAYOFF_KEY"))
		{
			// The as cast leaves this null when the value is not a Challenge, so no item takes the
			// previous state and nothing is snapped to.
			challengeJustCompleted = parameters["SELECTION_PAYOFF_KEY"] as Challenge;
		}

		for (int i = 0; i < m_Challenges.Count; ++i)
		{
			Challenge challenge = m_Challenges[i];
			HandScrollDataItem handScrollDataItem = null;
			// A prefab named after the challenge overrides the default item; when none is found,
			// m_ScrollDataItemPrefab is instantiated instead.
			UnityEngine.GameObject customizedDataItem = Resources.Load("Prefabs/Challenges/PreviewWindows/Nails/" + challenge.ChallengeName) as UnityEngine.GameObject;
			
			if (customizedDataItem == null)
			{
				handScrollDataItem = Instantiate(m_ScrollDataItemPrefab) as HandScrollDataItem;
			}
			else
			{
				handScrollDataItem = Instantiate(customizedDataItem).GetComponent<HandScrollDataItem>();
			}

			handScrollDataItem.ItemId = challenge.ChallengeName;
			handScrollDataItem.transform.parent = m_ScrollData.transform;
			// Zero-padded index prefix, e.g. index 3 and "Foo" give "03Foo", so object names
			// follow list order for up to 100 challenges.
			handScrollDataItem.name = i.ToString("00") + challenge.ChallengeName;

			handScrollDataItem.gameObject.AddComponent<ChallengeDataLockableItem>();

			TransformToScreenRatio transform = handScrollDataItem.GetComponentInChildren<TransformToScreenRatio>();
			if (transform != null)
			{
				transform.ApplyTransform(true, true, true);
			}

			ChallengeDataLockableItem challengeDataLockableItem = handScrollDataItem.GetComponent<ChallengeDataLockableItem>();
			if (challengeDataLockableItem != null)
			{
				challengeDataLockableItem.SetLockableInfo(handScrollDataItem.m_LockSpritesAndText);
			}

			// Virtual function to be called when a challenge is loaded.
			OnChallengeLoaded(challenge, handScrollDataItem);

			// Add touch feedback.
			ChallengeSelectionButton selectionButton = handScrollDataItem.GetComponentInChildren<ChallengeSelectionButton>();
			// Items without a ChallengeSelectionButton get no pagination star and no entry in
			// either star mapping.
			if (selectionButton != null)
			{
				selectionButton.m_ChallengeName = challenge.ChallengeName;
				selectionButton.m_UseMultiTouches = true;

				// Instantiate star at the bottom as pagination.
				UnityEngine.GameObject bottomStar = UnityEngine.Object.Instantiate(m_BottomStarPrefab) as UnityEngine.GameObject;
				AlriLix bottomStarAlriLix = bottomStar.GetComponent<AlriLix>();

				bottomStar.transform.parent = m_BottomStarContainer.transform;
				bottomStar.transform.localScale = UnityEngine.Vector3.one;
				// Stars are spaced by item index, e.g. index 2 sits at x = 80; an item skipped for
				// lacking a button leaves a gap in the row.
				float offsetFromCenter = BOTTOM_STAR_OFFSET * i;
				bottomStar.transform.localPosition = new UnityEngine.Vector3(offsetFromCenter, 0f, 0f);

				Challenge.eCompletionState state = challenge.CompletionState;
				// Reference comparison: only the exact Challenge instance passed as the payoff key
				// takes the previous state.
				if (challengeJustCompleted == challenge)
				{
					state = previousState;
				}

				// Any state not matched by these cases leaves both stars as they were
				// instantiated.
				switch (state)
				{
					case Challenge.eCompletionState.NONE:
					{
						selectionButton.m_StarSprite.gameObject.SetActive(false);
						bottomStarAlriLix.SwitchSprite(EMPTY_STAR_SPRITE_NAME_SMALL);
						break;
					}
					case Challenge.eCompletionState.BASIC:
					{
						selectionButton.m_StarSprite.gameObject.SetActive(true);
						selectionButton.m_StarSprite.SwitchSprite(BASIC_STAR_SPRITE_NAME);
						bottomStarAlriLix.SwitchSprite(BASIC_STAR_SPRITE_NAME_SMALL);
						break;
					}
					case Challenge.eCompletionState.ADVANCED:
					{
						selectionButton.m_StarSprite.gameObject.SetActive(true);
						selectionButton.m_StarSprite.SwitchSprite(ADVANCED_STAR_SPRITE_NAME);
						bottomStarAlriLix.SwitchSprite(ADVANCED_STAR_SPRITE_NAME_SMALL);
						break;
					}
				}

				// Both stars are indexed by challenge name: the big one in this view's mapping,
				// the small pagination one in the item manager's.
				m_BigStarMapping.Add(challenge.ChallengeName, selectionButton.m_StarSprite.gameObject);
				m_ChallengeSelectionItemManager.m_StarMapping.Add(challenge.ChallengeName, bottomStar);
			}
		}

		// Move bottom star container so the whole container lays at the center of screen.
		float offset = (m_Challenges.Count - 1) * BOTTOM_STAR_OFFSET * 0.5f;
		UnityEngine.Vector3 scrollContainerOffset = new UnityEngine.Vector3(offset, 0f, 0f);
		// Shifts the row left by half its span: with 5 challenges the offset is (5 - 1) * 40 * 0.5
		// = 80, so stars at 0 to 160 end up at -80 to 80 around the container's original position.
		m_BottomStarContainer.transform.localPosition -= scrollContainerOffset;

		// Feed all the data into scroll container for games.
		m_ScrollData.FeedComponentList();
		m_ScrollItemController.ResetScrollController();

		// Fade screen from white to invisible.
		Color newColor = new Color(1f, 1f, 1f, 0f);
		// Tweens the flash to fully transparent white over FADE_IN_TIME.
		iTween.ColorTo(m_Flash.gameObject, newColor, FADE_IN_TIME);

		if (challengeJustCompleted != null)
		{
			// Snapping both the arrow and the scroll puts the just-completed challenge in view at
			// once, before any delayed scroll.
			m_ChallengeSelectionItemManager.SnapArrowToItem(challengeJustCompleted.ChallengeName);
			m_ScrollItemController.SnapToItem(challengeJustCompleted.ChallengeName);
		}

		m_Medal.SetSpritesByPlayerTitle(ChallengeManager.Instance.GetPlayerTitle());

		// Play VO. (If wait, wait for the game to finish loading.)
		if (m_SelectChallengeVOs != null && m_SelectChallengeVOs.Length > 0)
		{
			PlayExplanationVO();
		}

		// Scroll to the first uncompleted challenge game.
		for (int i = 0; i < m_Challenges.Count; ++i)
		{
			// This reads the current state, so a just-completed challenge is passed over unless it
			// is still NONE.
			if (m_Challenges[i].CompletionState == Challenge.eCompletionState.NONE)
			{
				m_ChallengeToScrollTo = m_Challenges[i].ChallengeName;
				break;
			}
		}

		if (!string.IsNullOrEmpty(m_ChallengeToScrollTo))
		{
			if (m_ScrollDelayTimer == null)
			{
				m_ScrollDelayTimer = new Timer(FADE_IN_TIME, false);
				m_ScrollDelayTimer.m_OnDone += ScrollToItem;
			}
			// ScrollToItem runs when the timer runs out, with Update driving the timer.
			m_ScrollDelayTimer.Start();
		}

		// Medal.
		CheckMedalState();

		AudioManager.Instance.PlayMenuMusic();

		// Runs after CheckMedalState so the title choice sees whether the medal star was switched
		// on; a shown medal star swaps in the medal title.
		if (this.m_Medal.m_StarSprite.gameObject.activeSelf)
		{
			this.m_Title.SetActive(false);
			this.m_MedalTitle.SetActive(true);
		}
		else
		{
			this.m_Title.SetActive(true);
			this.m_MedalTitle.SetActive(false);
		}
	}

	public override void GainFocus(Dictionary<string, object> parameters)
	{
		base.GainFocus(parameters);

		AudioManager.Instance.PlayMenuMusic();

		if (parameters.ContainsKey("FROM"))
		{
			// Returning from the designer certificate view gives the explanation VO another
			// chance, still subject to the single-session check in PlayExplanationVO.
			if (parameters["FROM"].Equals("DESIGNER_CERTIFICATE"))
			{
				if (m_SelectChallengeVOs != null && m_SelectChallengeVOs.Length > 0)
				{
					PlayExplanationVO();
				}
			}
		}
	}
	#endregion // FlowerControllerView Functions

	#region ChallengeSelectionView Functions
	/// <summary>
	/// Per-challenge hook called after the item is created, parented, named and given its lock
	/// info, but before its selection button and stars are set up; does nothing here.
	/// </summary>
	protected virtual void OnChallengeLoaded(Challenge challenge, HandScrollDataItem handScrollDataItem)
	{

	}
	#endregion // ChallengeSelectionView Functions

	#region InactivityView Functions
	protected override void InactivityBehaviour(string timerName)
	{
		base.InactivityBehaviour(timerName);

		// Only the selection prompt timer is handled here; other timer names are left to the base
		// class.
		if (timerName.Equals(InactivityTimerName.CHALLENGE_SELECTION_PROMPT_VO))
		{
			PlaySelectionVO();
		}
	}
	#endregion // InactivityView Functions

	#region Misc
	private void CheckMedalState()
	{
		// The medal star is switched on only once at least one star has been earned; with none it
		// keeps whatever state it had.
		if (m_Medal != null && ChallengeManager.Instance.NumberOfStarsEarned > 0)
		{
			m_Medal.SetSpritesByPlayerTitle(ChallengeManager.Instance.GetPlayerTitle());
			m_Medal.m_StarSprite.gameObject.SetActive(true);
		}
	}

	private void ScrollToItem()
	{
		// Scrolls at SCROLL_TO_VELOCITY to the challenge chosen in OnViewLoaded.
		m_ScrollItemController.ScrollTo(SCROLL_TO_VELOCITY, m_ChallengeToScrollTo, true, false);
	}

	private void PlayExplanationVO()
	{
		// We don't play this vo ever if it has been played once this session.
		bool flow = true;
		foreach (string key in m_SelectChallengeVOs)
		{
			// The sequence plays only when some key is listed in Single_Session_VOs with the value
			// false; keys absent from that table never trigger it.
			if (VOConstants.Single_Session_VOs.ContainsKey(key) && VOConstants.Single_Session_VOs[key] == false)
			{
				flow = false;
				break;
			}
		}

		if (!flow)
		{
			// The prompt inactivity timer is switched off for the sequence; EnablePrompt, handed
			// to PlayVOSequence as its last argument, turns it back on.
			EnableInactivityTimer(InactivityTimerName.CHALLENGE_SELECTION_PROMPT_VO, false);
			VOController.Instance.PlayVOSequence(m_SelectChallengeVOs, 
				true, false, 0f, 0f, null, EnablePrompt);

			foreach (string key in m_SelectChallengeVOs)
			{
				// Each key in the array is passed to be marked as played, not only the ones found
				// false.
				VOConstants.SetSingleSessionVOAsPlayed(key);
			}
		}
	}

	private void EnablePrompt()
	{
		EnableInactivityTimer(InactivityTimerName.CHALLENGE_SELECTION_PROMPT_VO, true);
	}

	private void PlaySelectionVO()
	{
		// The all-purchased prompt is chosen when the "UnlockAll" pack is unlocked or the
		// "MainMenu_PurchaseRemovesAds" setting is true, with false as that setting's fallback.
		bool isAllManicuresPurchased = TelraTia.PackDefinitionModule.LockableItem.IsPackUnlocked("UnlockAll", true) || ConfigurationManager.Instance.GetBoolValue("MainMenu_PurchaseRemovesAds", false);

		if (isAllManicuresPurchased)
		{
			VOController.Instance.PlayVOSequence(VOConstants.Challenge_Selection_PromptAll_AllManicuresPurchased, 
				false, true, 2f, 0f, null, null);
		}
		else
		{
			VOController.Instance.PlayVOSequence(VOConstants.Challenge_Selection_PromptAll, 
				false, true, 2f, 0f, null, null);
		}
	}
	#endregion // Misc
}
