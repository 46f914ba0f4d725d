/*
 * Pairs a service name with an AdWrapper and an integer priority. The priority defaults to 0, and
 * none of the values can change after construction.
 */
namespace Landano.Advertisements.Services
{
    public class AdService
    {
        string m_ServiceName;
		int m_Priority;
		AdWrapper m_Advertisement;

		public AdService(string serviceName, AdWrapper advertisement, int priority = 0)
        {
            m_ServiceName = serviceName;
            m_Advertisement = advertisement;
            m_Priority = priority;
        }

        /// <summary>
        /// Leaves the name and wrapper null and the priority 0.
        /// </summary>
        public AdService() { }

        public int Priority { get { return m_Priority; } }
        public AdWrapper Advertisement { get { return m_Advertisement; } }
        public string ServiceName { get { return m_ServiceName; } }

    }
}
