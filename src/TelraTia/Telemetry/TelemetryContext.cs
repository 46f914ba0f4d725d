using System.Collections.Generic;

namespace TelraTia.Telemetry
{
    // A named scope (usually a view) on EllaRix's context stack. Events added while it is open are
    // logged together when EllaRix.EndContext closes it.
    public class TelemetryContext
    {
        private readonly string m_ContextName;
        private readonly List<TelemetryEvent> m_Events = new List<TelemetryEvent>();

        public TelemetryContext(string contextName)
        {
            m_ContextName = contextName;
        }

        public string ContextName
        {
            get { return m_ContextName; }
        }

        public void AddEvent(TelemetryEvent telemetryEvent)
        {
            if (telemetryEvent != null)
            {
                m_Events.Add(telemetryEvent);
            }
        }

        public void LogEvents()
        {
            TelemetryEvent[] events = m_Events.ToArray();
            m_Events.Clear();

            for (int i = 0; i < events.Length; i++)
            {
                EllaRix.LogEvent(events[i]);
            }
        }
    }
}
