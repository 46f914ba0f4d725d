/*
 * Base for hand screens that zoom onto the hand before the normal view opening runs.
 * StartOpeningSequence starts ZoomOnHandSequence, which loads the hand if it is missing, waits a
 * frame, triggers the nail payoff and preview window effects, and sets the finalize button. It
 * then starts a 0.75 zoom whose completion runs the base opening sequence through OnZoomComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;

public class HandView : InactivityView
{
    public FinalizeButton m_FinalizeButton;

	/// <summary>
	/// Replaces the base opening with the zoom coroutine; the base version runs later, from
	/// OnZoomComplete.
	/// </summary>
	protected override void StartOpeningSequence()
    {
		this.StartStoppableCoroutine(ZoomOnHandSequence(), true);
		AudioManager.Instance.PlayInGameMusic();
    }

	protected override void OnViewOpened()
    {
        base.OnViewOpened();

		// Ends the hand transition started by OnTransitionStarted in ZoomOnHandSequence.
		PersistantObjectManager.Instance.HandController.OnTransitionEnded();
    }

    protected virtual void LoadHand()
    {
		// Loads only when no hand exists, and zooms instantly with duration 0; subclasses may
		// override this.
		if (PersistantObjectManager.Instance.HandController.HandInstance == null)
        {
			PersistantObjectManager.Instance.HandController.LoadHand(PersistantObjectManager.Instance.HandMode, true);
			PersistantObjectManager.Instance.HandController.ZoomOnHand(0, null, null, true);
        }
    }

    protected virtual void ZoomOnHand()
    {
        PersistantObjectManager.Instance.HandController.ZoomOnHand(
			0.75f, null, OnZoomComplete, true);
    }

    protected void OnZoomComplete()
    {
        base.StartOpeningSequence();
    }

	private IEnumerator ZoomOnHandSequence()
    {
		// Get near nail
		PersistantObjectManager.Instance.LoadControllers();
		PersistantObjectManager.Instance.HandController.OnTransitionStarted();
        LoadHand();
        // The nail checks below run one frame after LoadHand.
        yield return null;
        
        // Only activate current nail payoff if first time entering view
		if (PersistantObjectManager.Instance.HandController.ViewState == HandController.eViewState.NAIL_VIEW)
        {
            // Match this
			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
            {
				// The payoff plays only in nail view; in Match This it also requires the current
				// nail to meet the challenge, while other modes always play it.
				if (ChallengeManager.Instance.CheckNailRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType))
                {
					PersistantObjectManager.Instance.HandController.CurrentNailInstance.ActivateNailPayoff();
                }
            }
            // Not match this
            else
            {
				PersistantObjectManager.Instance.HandController.CurrentNailInstance.ActivateNailPayoff();
            }
        }

        // Skipped while the preview's maximize timer is running.
        if (PersistantObjectManager.Instance.PreviewWindow != null &&
			!PersistantObjectManager.Instance.PreviewWindow.IsMaximizeTimerRunning)
        {
            // Match this
			if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS)
            {
				if ( ChallengeManager.Instance.CheckNailRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.HandController.CurrentNailType) )
				{
					MatchThisPreviewWindow pw = PersistantObjectManager.Instance.PreviewWindow as MatchThisPreviewWindow;
					if (pw != null && pw.gameObject.activeSelf)
					{
						pw.AnimateMaximizeAndHearts();
					}
				}
            }
            // Not match this
            else
            {
				PersistantObjectManager.Instance.PreviewWindow.Minimize();
			}
        }

		if (m_FinalizeButton != null) {
			// Shown when Free Style has every nail modified, or when the all-nails challenge check
			// passes; that second check does not depend on the current game mode here.
			m_FinalizeButton.gameObject.SetActive((PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.FREE_STYLE &&
													PersistantObjectManager.Instance.HandController.AreAllNailsModified) ||
													ChallengeManager.Instance.CheckAllNailRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, GameEnums.eActivityId.MATCH_THIS));
			m_FinalizeButton.UpdateButton();
		}

		// Move far nail
		ZoomOnHand();
    }
}
