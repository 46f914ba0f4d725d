/*
 * Wraps a Timer driven by UpdateRunner's per-frame callback. When the timer elapses, the current
 * advertisement service gets a cache or display timeout status, chosen by the timer type passed at
 * start. StartTimer hooks the update and done callbacks, StopTimer unhooks them, and Resume skips
 * the next update tick.
 */
namespace Landano.Advertisements.Utilities
{
	using Services;

	public class AdvertisementTimerTracker
	{
		private const float AD_CACHE_TIME_OUT = 10;

		public enum eTimerType
		{
			NONE,
			AD_CACHING,
			AD_DISPLAY
		}

		private Timer m_AdTimer;
		private eTimerType m_TimerType;
		private bool m_ResumeTimer;

		public AdvertisementTimerTracker()
		{
			// Every tracker uses the same 10-second limit, whatever timer type it later runs with.
			m_AdTimer = new Timer(AD_CACHE_TIME_OUT, true);
		}

		public void StartTimer(eTimerType timerType)
		{
			// Starting a timer that is already running does nothing, so it keeps its original
			// type.
			if (!m_AdTimer.IsStarted)
			{
				m_TimerType = timerType;
				UpdateRunner.UpdateCallback += OnUpdate; //Hook the update action
				m_AdTimer.m_OnDone = OnTimerDone; //Hook on done action
				m_AdTimer.IsHandlingPauseManager = false; //will update if pause or not
				m_AdTimer.Start(); //Start
			}
		}

		public void StopTimer()
		{
			UpdateRunner.UpdateCallback -= OnUpdate; //Unhook the update action
			m_AdTimer.m_OnDone = null;//Unhook on done action
			m_AdTimer.Stop();//Stop
		}
		
		public void Resume()
		{
			m_ResumeTimer = true;
		}

		private void OnUpdate()
		{
			// After Resume, one update tick is skipped without advancing the timer; later ticks
			// advance as normal.
			if (m_ResumeTimer)
			{
				m_ResumeTimer = false;
				return;
			}
			if (m_AdTimer != null)
			{
				m_AdTimer.Update();
			}
		}

		private void OnTimerDone()
		{
			// A NONE timer sends UNKNOWN.
			AdvertisementService.eAdvertisementServiceStatus status = AdvertisementService.eAdvertisementServiceStatus.UNKNOWN;
			// The service is looked up when the timer fires, not when it started.
			AdvertisementService service = AdvertisementStatusHandler.CurrentAdvertisementService;
			switch (m_TimerType)
			{
				case eTimerType.AD_CACHING:
					status = AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_TIME_OUT;
					break;
				case eTimerType.AD_DISPLAY:
					status = AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_TIME_OUT;
					break;
			}
			
			service.SendServiceStatus(status);
		}
	}
}
