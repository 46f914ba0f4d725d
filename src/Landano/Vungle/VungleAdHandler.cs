/*
 * Plays and preloads ads through the SDK for the ad being processed, and turns the SDK's callbacks
 * into status messages for the current advertisement service. Playing an ad that isn't cached
 * starts a load; the playable callback then plays an interstitial or reports a cache result. Event
 * handlers are attached in OnEnable and removed in OnDisable. m_AdStarted marks an ad on screen,
 * so playable callbacks during playback are ignored.
 */
using Landano.Advertisements;
using Landano.Advertisements.Services;
using TelraTia.Configurations;

namespace Landano.Vungle
{
	/// <summary>
	/// This class will be instantiated by the AdManager to take of advertisement impression.
	/// </summary>
	public class VungleAdHandler : AdHandler
	{
		/// <summary>
		/// Set when playback begins and cleared on finish or failure; while it is true,
		/// onVungleAdReady does nothing.
		/// </summary>
		private bool m_AdStarted = false;

		public VungleAdHandler() : base()
		{
			
		}

		protected override void CallService()
		{
			base.CallService();

			// If the ad is cached it plays now; otherwise a load is requested, and onVungleAdReady
			// completes the request once it reports the ad playable.
			if(global::Vungle.isAdvertAvailable(m_AdBeingProcessed.Id))
			{
				global::Vungle.playAd(m_AdBeingProcessed.Id);
			}
			else
			{
				global::Vungle.loadAd(m_AdBeingProcessed.Id);
			}

		}

		protected override void PreLoadAdService(string id)
		{
			base.PreLoadAdService(id);

			if(!global::Vungle.isAdvertAvailable(id))
			{
				global::Vungle.loadAd(id);
			}
			else
			{
				// The ad is already cached, so success is reported at once without waiting for a
				// callback.
				m_PreloadSuccess = true;
				AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
			}
		}

		/* Monobehaviours*/

		protected void OnApplicationPause (bool pauseStatus)
		{
			// Forwards app pause and resume to the SDK.
			if(pauseStatus == true)
			{
				global::Vungle.onPause();
			}
			else
			{
				global::Vungle.onResume();
			}
		}

		void OnEnable()
		{
			// Setup the Vungle Event Handlers
			global::Vungle.OnPlayAdEvent += onPlayAdEvent;
			global::Vungle.onAdFinishedEvent += onAdFinishedEvent;
			global::Vungle.onAdStartedEvent += onAdStartedEvent;
			global::Vungle.onLogEvent += onLogEvent;
			global::Vungle.adPlayableEvent += onVungleAdReady;
			global::Vungle.OnAdFailedEvent += onAdFailedEvent;
		}

		void OnDisable()
		{
			global::Vungle.OnPlayAdEvent -= onPlayAdEvent;
			global::Vungle.onAdFinishedEvent -= onAdFinishedEvent;
			global::Vungle.onAdStartedEvent -= onAdStartedEvent;
			global::Vungle.onLogEvent -= onLogEvent;
			global::Vungle.adPlayableEvent -= onVungleAdReady;
			global::Vungle.OnAdFailedEvent -= onAdFailedEvent;
		}

		/* VUNGLE EVENT HANDLERS */
		void onPlayAdEvent(string placementID) {
			this.m_AdStarted = true;
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
		}

		void onAdStartedEvent(string placementID) {
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_PLAYING);
		}

		void onLogEvent (string eventMessage) {

		}

		void onAdFinishedEvent (string placementID, AdFinishedEventArgs eventArgs) {
			// A reward result is given only for a reward ad whose placement matches the ad in
			// progress; other finishes skip it but still report dismissal.
			if (m_AdType == AdConfig.AdType.Reward && m_AdBeingProcessed.Id == placementID) {
				if (eventArgs.IsCompletedView){
					HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_SUCCESS);
				} else {
					HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_FAILED);
				}
			}
			m_AdSuccess = true;
			this.m_AdStarted = false;
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);

		}

		void onVungleAdReady (string placementID, bool playable)
		{
			//We do not want to play the video if preloading a video
			//We will auto play if it is an interstitial video

			if(!m_AdStarted)
			{
				if(playable)
				{
					// Interstitials play as soon as they load; other types are only marked as
					// cached, so a preload doesn't show the video.
					if(m_AdType == AdConfig.AdType.Interstitial)
					{
						global::Vungle.playAd(m_AdBeingProcessed.Id);
					}
					else
					{
						m_PreloadSuccess = true;
						AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
					}
				}
				else
				{
					m_PreloadFailed = true;
					AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED);
				}
			}
		}

		void onAdFailedEvent (string placementID, string reason)
		{
			// Any failure on a reward ad counts as a failed reward, whatever the placement.
			if (m_AdType == AdConfig.AdType.Reward)
			{
				HandleRewardResult(AdRewardInfo.eRewardResult.REWARD_FAILED);
			}
			m_AdFailed = true;
			this.m_AdStarted = false;
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
		}
	}
}
