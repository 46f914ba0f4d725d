/*
 * A telemetry event made of a fixed name and a string parameter map, which AddParameter fills and
 * ClearParameters empties. TelemetryContext collects these events and passes each one to
 * EllaRix.LogEvent.
 */
using System.Collections.Generic;

namespace TelraTia.Telemetry
{
    public class TelemetryEvent
    {
        private readonly string m_EventName;
        private readonly Dictionary<string, string> m_Parameters = new Dictionary<string, string>();

        public TelemetryEvent(string eventName)
        {
            m_EventName = eventName;
        }

        public string EventName
        {
            get { return m_EventName; }
        }

        public Dictionary<string, string> GetParameters
        {
            get { return m_Parameters; }
        }

        // A parameter added twice keeps the last value.
        public void AddParameter(string key, string value)
        {
            // Null or empty keys are dropped without error, while a null value is stored.
            if (!string.IsNullOrEmpty(key))
            {
                m_Parameters[key] = value;
            }
        }

        public void ClearParameters()
        {
            m_Parameters.Clear();
        }
    }
}
