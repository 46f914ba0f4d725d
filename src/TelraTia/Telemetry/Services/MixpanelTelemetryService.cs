/*
 * Implements the telemetry service contract on top of a TimedEventsManager, without passing ended
 * events on anywhere itself. Initialize first lets the base class build the per-service save key,
 * then creates the manager with that key and hooks its end and load-validation events.
 * StartTimedEvent and EndTimedEvent forward to the manager only once the service is initialized
 * and enabled. The debug and logging setters store the flag and copy it onto the manager when one
 * exists. The timer-tuning properties pass straight through to the manager, so they rely on
 * Initialize having run.
 */
using TelraTia.Telemetry.TimedEvents;
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
    public class MixpanelTelemetryService : TelemetryService
    {
        public const string SERVICE_NAME = "Mixpanel";
        private const string DEBUG_TAG = "MIXPANEL_TELEMETRY_SERVICE";

        // Automatic Logging
        private const string TIMED_EVENTS_LOAD_VALIDATION_FAILED_EVENT_NAME = "TimedEventsLoadValidationFailed";

        /// <summary>
        /// Set only in Initialize and cleared by the finalizer, so it is null before Initialize;
        /// the Start/End paths and the setters check for that case.
        /// </summary>
        private TimedEventsManager m_TimedEventsManager;

        public override string Name
        {
            get { return SERVICE_NAME; }
        }

        public bool IsDebugEnabled
        {
            get { return m_IsDebugEnabled; }
            set { SetDebugEnabled(value); }
        }

        public bool IsLoggingEnabled
        {
            get { return m_IsLoggingEnabled; }
            set { SetLoggingEnabled(value); }
        }

        /// <summary>
        /// Reads and writes the manager with no null check, so using this or the three interval and
        /// threshold properties below before Initialize throws NullReferenceException.
        /// </summary>
        public bool IsTimedEventsManagerPaused
        {
            get { return m_TimedEventsManager.IsPaused; }
            set { m_TimedEventsManager.IsPaused = value; }
        }

        public float TimedEventsAutoFlushInterval
        {
            get { return m_TimedEventsManager.AutoFlushInterval; }
            set { m_TimedEventsManager.AutoFlushInterval = value; }
        }

        public float TimedEventsAutoSaveInterval
        {
            get { return m_TimedEventsManager.AutoSaveInterval; }
            set { m_TimedEventsManager.AutoSaveInterval = value; }
        }

        public float TimedEventsFlushThreshold
        {
            get { return m_TimedEventsManager.FlushThreshold; }
            set { m_TimedEventsManager.FlushThreshold = value; }
        }

        /// <summary>
        /// Gives an empty string before Initialize, or whenever the manager has no logger.
        /// </summary>
        public string LogFilePath
        {
            get { return GetLogFilePath(); }
        }

        /// <summary>
        /// Returning early on repeat calls keeps a second manager from being created and the
        /// handlers from being subscribed twice.
        /// </summary>
        public override void Initialize(string saveManagerKey)
        {
            if (m_IsInitialized)
            {
                return;
            }

            // Must run before the manager is built, because it sets m_SaveManagerKey, which the
            // constructor below receives.
            base.Initialize(saveManagerKey);

            m_TimedEventsManager = new TimedEventsManager(m_SaveManagerKey);
            m_TimedEventsManager.OnEventEnded += OnTimedEventEnded;
            m_TimedEventsManager.OnLoadValidationFailed += OnTimedEventsLoadValidationFailed;

            Debudge.LogWarningFormat(DEBUG_TAG, "{0} module is missing.", SERVICE_NAME);
        }

        /// <summary>
        /// Detaches both handlers from the manager and drops the reference.
        /// </summary>
        ~MixpanelTelemetryService()
        {
            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.OnEventEnded -= OnTimedEventEnded;
                m_TimedEventsManager.OnLoadValidationFailed -= OnTimedEventsLoadValidationFailed;
                m_TimedEventsManager = null;
            }
        }

        /// <summary>
        /// While the service is uninitialized or disabled, calls are dropped without any log; the
        /// error below fires only when the service is initialized but has no manager.
        /// </summary>
        public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            if (!m_IsInitialized || !m_IsEnabled)
            {
                return;
            }

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.StartTimedEvent(eventName, parameters);
                return;
            }

            Debudge.LogError(DEBUG_TAG, "m_TimedEventsManager is null.");
        }

        public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            if (!m_IsInitialized || !m_IsEnabled)
            {
                return;
            }

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.EndTimedEvent(eventName, parameters);
                return;
            }

            Debudge.LogError(DEBUG_TAG, "m_TimedEventsManager is null.");
        }

        public override void RemoveUserProperty(string key)
        {
        }

        public override void SetUserProperty(string key, string value)
        {
        }

        public override void UpdateUserProperties()
        {
        }

        /// <summary>
        /// Returns an empty string for a null timer rather than throwing; subclasses can override
        /// it to shape event names.
        /// </summary>
        protected virtual string GetEventName(TelemetryTimer timer)
        {
            if (timer == null)
            {
                return string.Empty;
            }

            return timer.EventName;
        }

        private string GetLogFilePath()
        {
            if (m_TimedEventsManager != null && m_TimedEventsManager.Logger != null)
            {
                return m_TimedEventsManager.Logger.LogFilePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs through the manager's OnEventEnded; a null timer only logs a warning.
        /// </summary>
        private void OnTimedEventEnded(TelemetryTimer timer)
        {
            if (timer == null)
            {
                Debudge.LogWarning(DEBUG_TAG, "TelemetryTimer is null.");
                return;
            }

            if (!m_IsEnabled)
            {
                return;
            }
        }

        private void OnTimedEventsLoadValidationFailed()
        {
        }

        /// <summary>
        /// The flag is copied only onto a manager that already exists, and Initialize does not copy
        /// it onto the manager it creates, so set this after Initialize for it to reach the
        /// manager.
        /// </summary>
        private void SetDebugEnabled(bool value)
        {
            m_IsDebugEnabled = value;

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.IsDebugEnabled = value;
            }
        }

        /// <summary>
        /// The same rule applies as for SetDebugEnabled: a value set before Initialize stays only
        /// in the local flag.
        /// </summary>
        private void SetLoggingEnabled(bool value)
        {
            m_IsLoggingEnabled = value;

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.IsLoggingEnabled = value;
            }
        }
    }
}
