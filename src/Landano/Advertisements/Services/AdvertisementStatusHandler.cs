/*
 * Static registry of AdvertisementService instances keyed by service name and built from the
 * configured service list. It resolves the service AdvertisementHelper is currently processing,
 * falling back to the shared default service. It also adds or removes a callback on every
 * registered service, answers whether a location was served, and stops all timers.
 * CreateAdvertisementServices has to run before callbacks are registered, because rebuilding
 * replaces the instances that hold them.
 */
namespace Landano.Advertisements.Services
{
	using System;
	using System.Collections.Generic;

	public static class AdvertisementStatusHandler
    {
        static Dictionary<string, AdvertisementService> m_AdvertisementServices = new Dictionary<string, AdvertisementService>();

		public static AdvertisementService CurrentAdvertisementService
		{
            get
            {
                // Falls back to DEFAULT_SERVICE when nothing is being processed or its name was
                // never registered.
                AdvertisementService service = AdvertisementService.DEFAULT_SERVICE;
                if (AdvertisementHelper.CurrentProcessingAdService != null &&
                    m_AdvertisementServices.ContainsKey(AdvertisementHelper.CurrentProcessingAdService.ServiceName))
                {
                    service = m_AdvertisementServices[AdvertisementHelper.CurrentProcessingAdService.ServiceName];
                }

                return service;
            }
        }
		
		public static void RegisterAdvertisementCallbacks(Action<AdvertisementService> callback)
		{
			// Runs over a snapshot of the current keys, so services created later do not get this
			// callback.
			List<string> keyList = new List<string>(m_AdvertisementServices.Keys);
			foreach (string key in keyList)
			{
				m_AdvertisementServices[key].OnAdStatusReceived += callback;
			}
		}

		public static void UnRegisterAdvertisementCallbacks(Action<AdvertisementService> callback)
		{
			List<string> keyList = new List<string>(m_AdvertisementServices.Keys);
			foreach (string key in keyList)
			{
				m_AdvertisementServices[key].OnAdStatusReceived -= callback;
			}
		}

        public static void CreateAdvertisementServices()
        {
            // Clearing drops the previous instances together with their served-location history
            // and subscribers.
            m_AdvertisementServices.Clear();
			foreach (string service in AdvertisementHelper.Configuration.AdServices)
            {
                // A name listed twice in the configuration keeps only the first instance.
                if (!m_AdvertisementServices.ContainsKey(service))
                {
                    m_AdvertisementServices.Add(service, new AdvertisementService(service));
                }
            }
        }

        public static bool DidShowAdAtLocation(string location, string[] servicesToCheck)
        {
            // An empty array checks every registered service, and null throws. Because each list
            // starts with "DEFAULT", asking about "DEFAULT" returns true whenever a checked
            // service is registered.
            if (servicesToCheck.Length == 0)
            {
                foreach (string service in m_AdvertisementServices.Keys)
                {
                    if (CheckIfLocationWasServed(location, service))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // A name that is not registered counts as not served.
                foreach (string service in servicesToCheck)
                {
                    if (CheckIfLocationWasServed(location, service))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static void StopAdvertisementTimerForAllServices()
        {
            foreach (AdvertisementService advertisementService in m_AdvertisementServices.Values)
            {
                advertisementService.StopAdvertisementTimer();
            }
        }
		
		private static bool CheckIfLocationWasServed(string location, string service)
        {
            // LinkedList.Contains scans the whole list for the location.
            if (m_AdvertisementServices.ContainsKey(service) && m_AdvertisementServices[service].ServiceInfo.LocationsServed.Contains(location))
            {
                return true;
            }
            return false;
        }
    }
}
