/*
 * Abstract base for telemetry backends. It keeps the enabled, debug, logging and initialized flags
 * and builds a per-service save key once, in Initialize. Subclasses supply the name and implement
 * timed events and user properties.
 */
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
    public abstract class TelemetryService
    {
        private const string DEBUG_TAG = "TELEMETRY_SERVICE";

        protected bool m_IsDebugEnabled;
        /// <summary>
        /// Services start enabled; subclasses check this before forwarding calls.
        /// </summary>
        protected bool m_IsEnabled = true;
        protected bool m_IsInitialized;
        protected bool m_IsLoggingEnabled;
        protected string m_SaveManagerKey;

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; }
        }

        public abstract string Name { get; }

        /// <summary>
        /// Appends Name to the given key, so "Telemetry" with Name "Swrve" gives "TelemetrySwrve"
        /// and each service gets its own key. Later calls keep the first key, and subclasses must
        /// call this before using m_SaveManagerKey.
        /// </summary>
        public virtual void Initialize(string saveManagerKey)
        {
            if (!m_IsInitialized)
            {
                m_SaveManagerKey = string.Format("{0}{1}", saveManagerKey, Name);
                m_IsInitialized = true;
            }
        }

        public abstract void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null);
        public abstract void RemoveUserProperty(string key);
        public abstract void SetUserProperty(string key, string value);
        public abstract void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null);
        public abstract void UpdateUserProperties();
    }
}
