using TelraTia.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The NailView class is the base class for the nail activities with the nail and controller</summary>
public class NailView : InactivityView
{
	// Constants
	private const float VO_DELAY = 2f;

	protected const int INITIAL_SCROLL_ITEM_NUMBER = 6;
	protected const float SCROLL_TO_SPEED = 1000f;

	// Editor Properties
	public DraggableScrollItemController m_DraggableScrollController;
	public PulseObject m_WheelPulseHint;
	public PulseObject m_NextButtonPulseHint;
	public NextModeButton m_NextButton;
	public NextModeButton m_BackButton;

	// Object Properties
	protected bool									m_IsInactive;

	// Challenge Properties
	protected Timer								  	m_ChallengeVOTimer;

	protected bool m_IsFirstTimeActivity;
	private bool m_HasNextButtonVOPlayed;

	private bool m_IsDoingInitialScroll;

	#region Unity Lifecycle Functions

	/// <summary>Start this instance.</summary>
	protected override void Start()
	{
		base.Start();
		m_ChallengeVOTimer = new Timer(VO_DELAY, false);
		m_ChallengeVOTimer.m_OnDone += OnVOTimerDone;
		m_IsInactive = true;
	}

	/// <summary>Update is called every frame, if the MonoBehaviour is enabled.</summary>
	protected override void Update()
	{
		base.Update();

		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_ChallengeVOTimer != null)
		{
			m_ChallengeVOTimer.Update();
		}
	}

	/// <summary>Raises the destroy event</summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_ChallengeVOTimer != null)
		{
			m_ChallengeVOTimer.m_OnDone -= OnVOTimerDone;
		}

		if (!PersistantObjectManager.IsInstanceNull && 
			PersistantObjectManager.Instance.PreviewWindow != null)
		{
			PersistantObjectManager.Instance.PreviewWindow.UnregisterObserver(this);
		}
	}

    public override void GainFocus(Dictionary<string, object> parameters)
    {
        base.GainFocus(parameters);

        if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS && parameters.ContainsKey("FROM") && (string)parameters["FROM"] == "STEP_PAYOFF_POPUP")
        {
			// By disabling the sound, and then firing the button while its fading in, the proper camera is in the proper state
			// to then fade back out into the next activity, instead of the camera bleeding through an going to nowheresville.
			m_NextButton.m_ButtonFireSFX = null;
			m_NextButton.OnButtonFire();
        }
	}

	#endregion

	#region Implementation of InactivityView

	/// <summary>Starts the opening sequence the view. Extend in derived classes to implement opening sequence specific to your view</summary>
	protected override void StartOpeningSequence()
	{
		this.StartStoppableCoroutine(ZoomOnFinger(), true);

		if (PersistantObjectManager.Instance.PreviewWindow != null)
		{
			m_NextButton.gameObject.SetActive(false);

			PersistantObjectManager.Instance.PreviewWindow.RegisterObserver(this);
		}
	}

	/// <summary>Used for doing steps after the opening sequence has finished</summary>
	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		// Telling the hand controller that the view opening sequence has completed
		PersistantObjectManager.Instance.HandController.OnTransitionEnded();

		// Nail is no longer empty
		PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsModified = true;
	}

	/// <summary>Begin loading of the view, passing in an object with the parameters to load with</summary>
	/// <param name="parameters">The parameters to use when loading the view</param>
	public override void OpenView(Dictionary<string, object> parameters)
	{
		base.OpenView(parameters);

		if (m_BackButton != null && parameters.ContainsKey("NextButtonParameter"))
		{
			if (string.IsNullOrEmpty((string)parameters["NextButtonParameter"]))
			{
				m_BackButton.gameObject.SetActive(false);
			}
			else
			{
				m_BackButton.SetNextActivity((string)parameters["NextButtonParameter"]);
			}
		}
	}
	#endregion


	#region Implementation of IObserver
	public override void OnNotify(ISubject subject, System.Object args)
	{
		base.OnNotify(subject, args);
		
		OnNotifyInactivityBehaviour(subject, args);

		if (m_IsDoingInitialScroll && 
			subject is ScrollItemController && args is BaseItemController.eNotifyState &&
			(BaseItemController.eNotifyState)args == BaseItemController.eNotifyState.SCROLL_FINISHED)
		{
			m_IsDoingInitialScroll = false;
			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
			m_DraggableScrollController.UnregisterObserver(this);
		}
	}
	#endregion

	protected override void InactivityBehaviour(string timerName)
	{
		base.InactivityBehaviour(timerName);

		// Wheel
		if (timerName.Equals(InactivityTimerName.WHEEL))
		{
			if (m_WheelPulseHint != null)
			{
				m_WheelPulseHint.StartPulse(0);
			}
		}
		// Next Button
		else if (timerName.Equals(InactivityTimerName.NEXT_BUTTON))
		{
			if (m_NextButtonPulseHint != null)
			{
				m_NextButtonPulseHint.StartPulse(0);

				if (!m_HasNextButtonVOPlayed)
				{
					m_HasNextButtonVOPlayed = true;
					PlayNextButtonVO();
				}
			}
		}
	}

	protected virtual void OnNotifyInactivityBehaviour (ISubject subject, object args)
	{
		if (args as ItemContainer != null)
		{
			EnableInactivityTimer(InactivityTimerName.WHEEL, false);
			EnableInactivityTimer(InactivityTimerName.NEXT_BUTTON, true);
			ResetAllInactivityTimers();
			
			m_WheelPulseHint.StopPulse(true);
		}
	}

	protected void ScrollToFromIndex(int scrollToIndex, int indexDelta = INITIAL_SCROLL_ITEM_NUMBER, ScrollItemController scrollItemController = null)
	{
		if (scrollItemController == null)
		{
			scrollItemController = m_DraggableScrollController;
		}

		SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
		m_IsDoingInitialScroll = true;
		m_DraggableScrollController.RegisterObserver(this);

		int initialIndex = GenericFunctions.Modulo(scrollToIndex - indexDelta, scrollItemController.m_InitialScrollData.m_ComponentList.Count);
		scrollItemController.SnapToItem(initialIndex);
		scrollItemController.ScrollTo(SCROLL_TO_SPEED, scrollToIndex, false, false);

		// A tray whose items all fit does not scroll and sends no SCROLL_FINISHED: the initial scroll ends at once.
		if (!scrollItemController.IsScrolling)
		{
			OnNotify(m_DraggableScrollController, BaseItemController.eNotifyState.SCROLL_FINISHED);
		}
	}

	private IEnumerator ZoomOnFinger()
	{
		// Telling the hand controller that the view opening sequence has started
		PersistantObjectManager.Instance.HandController.OnTransitionStarted();

		// If for some reason the hand is not loaded, load it in now
		if (PersistantObjectManager.Instance.HandController.HandInstance == null || PersistantObjectManager.Instance.HandController.HandData.HandType == GameEnums.eHandType.NONE)
		{
			PersistantObjectManager.Instance.HandMode = GameEnums.eHandType.MODEL;
			PersistantObjectManager.Instance.HandController.LoadHand(PersistantObjectManager.Instance.HandMode, true);
			PersistantObjectManager.Instance.HandController.ZoomOnHand(0, null, null, true);
		}

		yield return null;

		foreach (Nail nail in PersistantObjectManager.Instance.HandController.NailInstance.Values)
		{
			nail.m_NailCompletionParticleSystem.Stop();
		}

		// Make sure the preview window is minimized
		if (PersistantObjectManager.Instance.PreviewWindow != null)
		{
			PersistantObjectManager.Instance.PreviewWindow.Minimize();
		}

		// Fade in the nail or reposition the camera on the nail we are currently using
		TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null;
		if (!PersistantObjectManager.Instance.HandController.CurrentNailData.m_IsModified)
		{
			repositionUpdateDelegate = PersistantObjectManager.Instance.HandController.CurrentNailInstance.FadeFromDefaultNail;
		}

		PersistantObjectManager.Instance.HandController.ZoomOnCurrentFinger(0.75f, 0.7f, repositionUpdateDelegate, ZoomedOnFinger);
	}

	private void ZoomedOnFinger()
	{
		base.StartOpeningSequence();

		if (PersistantObjectManager.Instance.PreviewWindow != null)
		{
			PersistantObjectManager.Instance.PreviewWindow.MaximizeWaitForVOToMinimize();
		}
	}

	private void PlayNextButtonVO()
	{
		// Challenge mode has no next button
		if (PersistantObjectManager.Instance.GameMode != GameEnums.eActivityId.MATCH_THIS)
		{
			VOController.Instance.PlayVO(new VOController.sVOInfo("DesignFlow_NextButton", false, true, 0f, null));
		}
	}

	private void OnVOTimerDone()
	{
		if (!m_IsInactive)
		{
			PlayChallengeNorleRiaFeedbackVO();
		}
	}

	private void PlayChallengeNorleRiaFeedbackVO()
	{
		VOController.Instance.PlayVOSequence(VOConstants.Challenge_NorleRiaFeedback_ExplanationAll, false, true, 0f, 0f,
	                                         (string VOPath) => {
		                                         ResetAllInactivityTimers();
	                                         });
	}
}
