namespace Landano.Advertisements.Views
{
	using System.Collections;
	using Chartboost;
	using Services;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Utilities;

	/// <summary>
	/// Intro view that shows an interstitial at the "IntroVideo" location when allowed, then
	/// triggers its configured flow action. While the ad is up, status callbacks and a timeout
	/// timer decide when to leave. Display or pause stops the timer. Failure at the intro location,
	/// user close, dismissal or timer expiry moves on. Moving on waits for FlowManager to be idle,
	/// unregisters the callback and triggers m_ActionKey.
	/// </summary>
	public class AdvertisementIntroView : View
	{
		[SerializeField] private string m_ActionKey = null;

		Timer m_TimeoutTimer = new Timer(0.0f, false);

		public void Update()
		{
			// The timeout timer does not advance while the game is paused.
			if (PauseManager.Instance.IsPaused)
			{
				return;
			}

			if (m_TimeoutTimer != null)
			{
				m_TimeoutTimer.Update();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			StopAllCoroutines();
		}

		protected override void OnFocusGain()
		{
			base.OnFocusGain();
			// Also moves on when focus comes back from the Chartboost age gate popup with CLOSE or
			// SUCCESS, as long as no non-rewarded ad has been shown.
			if (!CBWrapper.HasDisplayedNonRewardedAd &&
				m_Parameters.ContainsKey("FROM") && (string)m_Parameters["FROM"] == "CHARTBOOST_AGE_GATE_POPUP"
				&& ((string)m_Parameters["ACTION"] == "CLOSE" || (string)m_Parameters["ACTION"] == "SUCCESS"))
			{
				GoToNextSceneClose();
			}
		}

		protected override void OnViewOpened()
		{
			base.OnViewOpened();
			if (AdvertisementHelper.CanShowAdvertisement("IntroVideo"))
			{
				// Registered before the ad is requested, so a status sent during ShowInterstitial
				// still reaches this view.
				AdvertisementStatusHandler.RegisterAdvertisementCallbacks(OnAdstatusReceived);
				AdvertisementHelper.ShowInterstitial("IntroVideo");
				m_TimeoutTimer.m_OnDone = GoToNextScene;
				// The timeout comes from the helper's configuration and only counts down in Update
				// while the game is not paused.
				m_TimeoutTimer.Start((float)AdvertisementHelper.IntroAdvertisementTimeOutTime());
			}
			else
			{
				GoToNextScene();
			}
		}

		protected virtual void OnInterstitialClick()
		{
			m_TimeoutTimer.Stop();
		}

		protected virtual void GoToNextScene()
		{
			// The coroutine is bound to this view, so the StopAllCoroutines call in OnDestroy ends
			// a pending wait.
			StartCoroutine("WaitOnFlow");
		}

		private void GoToNextSceneClose()
		{
			GoToNextScene();
		}

		private void GoToNextSceneError(string location)
		{
			// This is a substring match, so "IntroVideo_2" also counts as the intro location.
			if(location.Contains("IntroVideo"))
			{
				GoToNextScene();
			}
		}

		private void StopTimer()
		{
			if (m_TimeoutTimer != null)
			{
				m_TimeoutTimer.Stop();
			}
		}

		void OnAdstatusReceived(AdvertisementService adService)
		{
			switch (adService.AdvertisementStatus)
			{
				case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED:
					StopTimer();
					break;
				case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED:
					// Uses the service's last shown location to decide whether this failure
					// belongs to the intro.
					GoToNextSceneError(adService.ServiceInfo.LastShownLocation);
					break;
				case AdvertisementService.eAdvertisementServiceStatus.AD_CLOSED_BY_USER:
				case AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED:
					GoToNextSceneClose();
					break;
				case AdvertisementService.eAdvertisementServiceStatus.AD_PAUSED:
					OnInterstitialClick();
					break;
				default:
					break;
			}
		}

		IEnumerator WaitOnFlow()
		{
			while (FlowManager.Instance.IsBusy)
			{
				yield return null;
			}
			// The callback is removed only once the flow is idle, just before the action is
			// triggered.
			AdvertisementStatusHandler.UnRegisterAdvertisementCallbacks(OnAdstatusReceived);
			FlowManager.Instance.TriggerAction(m_ActionKey);
		}
	}
}
