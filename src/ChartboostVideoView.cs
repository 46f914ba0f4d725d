using ChartboostSDK;
using UnityEngine;

/// <summary>
/// Screen that shows the intro interstitial, then fires m_ActionKey to move the game on, giving up
/// after TIMEOUT_TIME seconds if nothing is displayed.
/// </summary>
public class ChartboostVideoView : View {
    private const float TIMEOUT_TIME = 3.0f;

    // Parameters.
    [SerializeField] private string m_ActionKey = null;

    // Members.
    private Timer m_TimeoutTimer = new Timer(0.0f);

	//=====================================================================================
	/// <summary>
	/// Updates this instance.
	/// </summary>
	//=====================================================================================
	public void Update() {
        // Don't update if the game is paused.
		if(PauseManager.Instance.IsPaused) {
			// While paused the timeout timer does not advance, so paused time does not count
			// toward the three seconds.
			return;
		}

        // Update the timers.
		if(m_TimeoutTimer != null) {
			m_TimeoutTimer.Update();
		}
	}

    //=====================================================================================
    protected override void OnViewOpened() {
        base.OnViewOpened();

		// Setup the chartboost callbacks.
        Chartboost.didDisplayInterstitial += StopTimer;
        Chartboost.didFailToLoadInterstitial += GoToNextSceneError;
        Chartboost.didCloseInterstitial += GoToNextSceneClose;

		// Setup the chartboost timeout timer.
		m_TimeoutTimer.m_OnDone = GoToNextScene;
		// If neither a display nor a load failure arrives within three seconds, the game moves on
		// without the advert.
		m_TimeoutTimer.Start(TIMEOUT_TIME);

		// Show the interstitial.
		Landano.Advertisements.AdvertisementHelper.ShowInterstitial("IntroVideo");
    }

    //=====================================================================================
    protected virtual void GoToNextScene() {
		// Unsubscribe from any Chartboost callbacks.
        Chartboost.didDisplayInterstitial -= StopTimer;
        Chartboost.didFailToLoadInterstitial -= GoToNextSceneError;
        Chartboost.didCloseInterstitial -= GoToNextSceneClose;

        // Progress the game.
        FlowManager.Instance.TriggerAction(m_ActionKey, null, null);
    }

    //=====================================================================================
    /// <summary>
    /// Handle closing of the interstitial video.
    /// </summary>
    private void GoToNextSceneClose(CBLocation location) {
        GoToNextScene();
    }

    //=====================================================================================
    private void GoToNextSceneError(CBLocation location, CBImpressionError error) {
        GoToNextScene();
    }

    //=====================================================================================
    /// <summary>
    /// Stops the timer.
    /// </summary>
    /// <param name="location">Location.</param>
    private void StopTimer(CBLocation location) {
        // Once the advert is on screen the timeout must not fire, or the game would move on under
        // it; leaving now waits for the close callback.
        if(m_TimeoutTimer != null) {
            m_TimeoutTimer.Stop();
        }
    }
}
