/*
 * Tracks one ad service's latest status, the locations it has served (most recent first), the time
 * it last displayed, and an optional timeout tracker. Status is pushed in through
 * SendServiceStatus. On AD_DISPLAYED that method moves the current location to the front, stamps
 * the Unix time and stops the timer. It then passes the service to every subscriber for every
 * status. StartAdvertisementTimer creates a tracker and StopAdvertisementTimer discards it.
 */
namespace Landano.Advertisements.Services
{
	using System;
	using System.Collections.Generic;
	using Utilities;

    public class AdvertisementService
    {
		public const string DEFAULT_SERVICE_NAME = "DEFAULT";

		public enum eAdvertisementServiceStatus
		{
			UNKNOWN,
			AD_CACHE_REQUESTED,
			AD_DISPLAY_REQUESTED,
			AD_DISPLAY_TIME_OUT,
			AD_DISPLAYED,
			AD_CLOSED_BY_USER,
			AD_DISPLAY_FAILED,
			AD_DISMISSED,
			AD_CACHE_SUCCESS,
			AD_CACHE_FAILED,
			AD_CACHE_TIME_OUT,
			AD_CLICKED_BY_USER,
			AD_PAUSED,
			AD_PLAYING,
			AD_STOPPED,
			AD_REWARD_RECEIVED,
			AD_STATUS_CHECK //Used of check advertisement is playing or not
		}

		eAdvertisementServiceStatus m_AdvertisementStatus;
		public AdServiceInfo ServiceInfo = AdServiceInfo.Empty;
		private AdvertisementTimerTracker m_AdvertisementServiceTimer;

		public AdvertisementService(string serviceName)
		{
			ServiceInfo.ServiceName = serviceName;
			// Copies the list so that changes to this service never touch the list shared by
			// AdServiceInfo.Empty. Each service starts with a single "DEFAULT" entry.
			ServiceInfo.LocationsServed = new LinkedList<string>(ServiceInfo.LocationsServed);
		}

		/// <summary>
		/// The empty delegate means the invocation in SendServiceStatus never meets a null event.
		/// </summary>
		private event Action<AdvertisementService> m_OnAdStatusReceived = delegate { };

		public event Action<AdvertisementService> OnAdStatusReceived
		{
			add
			{
				// Removing before adding keeps each handler subscribed at most once, so
				// registering twice still gives one call per status.
				m_OnAdStatusReceived -= value;
				m_OnAdStatusReceived += value;
			}
			remove
			{
				m_OnAdStatusReceived -= value;
			}
		}

		public eAdvertisementServiceStatus AdvertisementStatus { get { return m_AdvertisementStatus; } }

		public void SendServiceStatus(eAdvertisementServiceStatus status)
		{
			m_AdvertisementStatus = status;
			switch (m_AdvertisementStatus)
			{
				case eAdvertisementServiceStatus.AD_DISPLAYED:
					{
						// An absent location gets a new node, and an existing one is unlinked so
						// it can be re-added at the front. For example, [DEFAULT, Menu] showing
						// "Menu" becomes [Menu, DEFAULT], with LastShownLocation set to "Menu".
						LinkedListNode<string> location = ServiceInfo.LocationsServed.Find(AdvertisementHelper.LocationBeingShown);
						if (location == null)
						{
							location = new LinkedListNode<string>(AdvertisementHelper.LocationBeingShown);
						}
						else if (ServiceInfo.LocationsServed.Contains(AdvertisementHelper.LocationBeingShown))
						{
							ServiceInfo.LocationsServed.Remove(location);
						}
						ServiceInfo.LocationsServed.AddFirst(location);
						ServiceInfo.LastShownLocation = ServiceInfo.LocationsServed.First.Value;
						// Stored as whole seconds since the Unix epoch.
						ServiceInfo.LastShownTime = AdUtils.GetUnixTimestamp();
						StopAdvertisementTimer();
					}
					break;
			}
			m_OnAdStatusReceived(this);
		}

		public void StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType timerType)
		{
			m_AdvertisementServiceTimer = new AdvertisementTimerTracker();
			m_AdvertisementServiceTimer.StartTimer(timerType);
		}

		public void StopAdvertisementTimer()
		{
			if (m_AdvertisementServiceTimer != null)
			{
				m_AdvertisementServiceTimer.StopTimer();
				m_AdvertisementServiceTimer = null;
			}
		}
		
		public void ResumeTimer()
		{
			if (m_AdvertisementServiceTimer != null)
			{
				m_AdvertisementServiceTimer.Resume();
			}
		}

		/// <summary>
		/// Fallback service returned when no registered service matches. Its tracker is created but
		/// not started.
		/// </summary>
		public static readonly AdvertisementService DEFAULT_SERVICE = new AdvertisementService(DEFAULT_SERVICE_NAME) {
			m_AdvertisementStatus = eAdvertisementServiceStatus.UNKNOWN,
			m_AdvertisementServiceTimer = new AdvertisementTimerTracker()
		};
	}
}
