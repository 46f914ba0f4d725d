/*
 * Tracks one timed event across pauses. Resume marks the start of a running stretch, Sample folds
 * the time since then into the total, and Pause samples and then stops. Callers pass their own
 * clock reading as now, so the clock and its units are theirs. ToHashtable and FromHashtable turn
 * a timer into a plain table and back, keeping its id so a saved timer comes back as the same
 * event; a restored timer stays stopped until Resume is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace TelraTia.Telemetry.TimedEvents
{
    /// <summary>
    /// One timed event: its name, parameters and the seconds it has run (pauses excluded).
    /// </summary>
    public class TelemetryTimer
    {
        private const string EVENT_NAME_KEY = "name";
        private const string EVENT_ID_KEY = "id";
        private const string ACCUMULATED_TIME_KEY = "time";
        private const string PARAMETERS_KEY = "parameters";

        private readonly Dictionary<string, string> m_Parameters = new Dictionary<string, string>();
        private float m_AccumulatedTime;
        private float m_ResumeTime;
        private bool m_IsRunning;

        /// <summary>
        /// A new timer gets a fresh 32-hex-digit id (format N drops the hyphens) and zero time, and
        /// it starts stopped.
        /// </summary>
        public TelemetryTimer(string eventName, Dictionary<string, string> parameters)
            : this(eventName, Guid.NewGuid().ToString("N"), 0f, parameters)
        {
        }

        private TelemetryTimer(string eventName, string eventId, float accumulatedTime, IDictionary parameters)
        {
            EventName = eventName;
            EventId = eventId;
            m_AccumulatedTime = accumulatedTime;
            AddParameters(parameters);
        }

        public string EventName { get; private set; }

        public string EventId { get; private set; }

        public Dictionary<string, string> Parameters
        {
            get { return m_Parameters; }
        }

        /// <summary>
        /// The parameters as "key=value" pairs joined by ", ", in the order they were given.
        /// </summary>
        public string ParametersString
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                foreach (KeyValuePair<string, string> parameter in m_Parameters)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }
                    builder.AppendFormat("{0}={1}", parameter.Key, parameter.Value);
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Seconds run so far, including the running stretch up to the last Pause or Sample.
        /// </summary>
        public float AccumulatedTime
        {
            get { return m_AccumulatedTime; }
        }

        public bool IsRunning
        {
            get { return m_IsRunning; }
        }

        public void Resume(float now)
        {
            if (!m_IsRunning)
            {
                // Resume on a timer that is already running is ignored, so the stretch already
                // being counted is not restarted.
                m_ResumeTime = now;
                m_IsRunning = true;
            }
        }

        public void Pause(float now)
        {
            Sample(now);
            m_IsRunning = false;
        }

        /// <summary>
        /// Adds the time run since the last sample to the accumulated time.
        /// </summary>
        public void Sample(float now)
        {
            if (m_IsRunning)
            {
                // Clamping at zero makes a clock reading earlier than the resume time add nothing.
                // Example: resumed at 10 and sampled at 12.5, the total grows by 2.5 and the next
                // stretch counts from 12.5.
                m_AccumulatedTime += System.Math.Max(0f, now - m_ResumeTime);
                m_ResumeTime = now;
            }
        }

        public void AddParameters(IDictionary parameters)
        {
            if (parameters != null)
            {
                foreach (DictionaryEntry parameter in parameters)
                {
                    if (parameter.Key != null && parameter.Value != null)
                    {
                        // Entries with a null key or value are skipped; the rest are stored
                        // through ToString, and a repeated key keeps the last value.
                        m_Parameters[parameter.Key.ToString()] = parameter.Value.ToString();
                    }
                }
            }
        }

        public Hashtable ToHashtable()
        {
            Hashtable table = new Hashtable();
            table[EVENT_NAME_KEY] = EventName;
            table[EVENT_ID_KEY] = EventId;
            // Stored as a double because FromHashtable's "is double" check requires it, so a table
            // made here reads back.
            table[ACCUMULATED_TIME_KEY] = (double)m_AccumulatedTime;
            // The table holds a copy of the parameters, so later changes to the timer leave it
            // unchanged.
            table[PARAMETERS_KEY] = new Hashtable(m_Parameters);
            return table;
        }

        /// <summary>
        /// Rebuilds a saved timer (stopped); null when the entry is not a valid saved timer.
        /// </summary>
        public static TelemetryTimer FromHashtable(Hashtable table)
        {
            if (table == null)
            {
                return null;
            }

            string eventName = table[EVENT_NAME_KEY] as string;
            string eventId = table[EVENT_ID_KEY] as string;
            object time = table[ACCUMULATED_TIME_KEY];
            IDictionary parameters = table[PARAMETERS_KEY] as IDictionary;

            // Rejects a missing name or id, and a time that is not a double or is negative; a
            // missing parameters table is allowed and leaves the timer with no parameters.
            if (string.IsNullOrEmpty(eventName) || string.IsNullOrEmpty(eventId) || !(time is double) || (double)time < 0)
            {
                return null;
            }

            return new TelemetryTimer(eventName, eventId, (float)(double)time, parameters);
        }
    }
}
