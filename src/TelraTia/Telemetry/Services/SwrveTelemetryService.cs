/*
 * Reports telemetry to the Swrve SDK through the SwrveComponent singleton. Start/EndTimedEvent
 * forward to a TimedEventsManager. When the manager raises OnEventEnded, OnTimedEventEnded sends a
 * named event: its name includes the timer's parameters, and its payload maps a duration bucket to
 * the rounded duration, plus the event id. User properties live in a static dictionary shared by
 * every instance. They are pushed with UserUpdate when UpdateUserProperties is called, or when
 * SwrveComponent raises m_OnSwrveInitialized. Sends are skipped, not queued, while the SDK reports
 * it is not initialised.
 */
using System.Collections.Generic;
using TelraTia.Telemetry.TimedEvents;
using UnityEngine;

namespace TelraTia.Telemetry.Services
{
    public class SwrveTelemetryService : TelemetryService
    {
        public const string SERVICE_NAME = "Swrve";
        private const string DEBUG_TAG = "SWRVE_TELEMETRY_SERVICE";
        private const string EVENT_ID_PARAMETER_NAME = "EventId";

        // Automatic Logging
        private const string TIMED_EVENTS_LOAD_VALIDATION_FAILED_EVENT_NAME = "TimedEventsLoadValidationFailed";

        /// <summary>
        /// Static, so every instance shares it for the life of the process. It is exposed through
        /// UserProperties, and code that edits it there bypasses SetUserProperty's checks.
        /// </summary>
        private static readonly Dictionary<string, string> m_UserProperties = new Dictionary<string, string>();

        private TimedEventsManager m_TimedEventsManager;
        /// <summary>
        /// Bucket width in the units of the timer's AccumulatedTime; the default 500 gives the
        /// ranges 0-499, 500-999 and so on.
        /// </summary>
        private int m_TimedEventsBucketSize = 500;

        public static Dictionary<string, string> UserProperties
        {
            get { return m_UserProperties; }
        }

        /// <summary>
        /// Must be nonzero, since GetBucketName divides by it; a zero size throws
        /// DivideByZeroException when an event ends.
        /// </summary>
        public int TimedEventsBucketSize
        {
            get { return m_TimedEventsBucketSize; }
            set { m_TimedEventsBucketSize = value; }
        }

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
        /// Like the interval and threshold properties below, this dereferences the manager
        /// directly, so it needs Initialize to have run first.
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

        public string LogFilePath
        {
            get { return GetLogFilePath(); }
        }

        /// <summary>
        /// Returning early on repeat calls keeps a second manager from being created and the
        /// handlers from being hooked twice, including the static Swrve subscription.
        /// </summary>
        public override void Initialize(string saveManagerKey)
        {
            if (m_IsInitialized)
            {
                return;
            }

            base.Initialize(saveManagerKey);

            m_TimedEventsManager = new TimedEventsManager(m_SaveManagerKey);
            m_TimedEventsManager.OnEventEnded += OnTimedEventEnded;
            m_TimedEventsManager.OnLoadValidationFailed += OnTimedEventsLoadValidationFailed;

            // Lets properties stored before the SDK was ready be pushed as soon as the component
            // reports it has initialized.
            SwrveComponent.m_OnSwrveInitialized += OnSwrveComponentInitialized;
        }

        /// <summary>
        /// Unhooks from the static component event as well as from the manager.
        /// </summary>
        ~SwrveTelemetryService()
        {
            SwrveComponent.m_OnSwrveInitialized -= OnSwrveComponentInitialized;

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.OnEventEnded -= OnTimedEventEnded;
                m_TimedEventsManager.OnLoadValidationFailed -= OnTimedEventsLoadValidationFailed;
                m_TimedEventsManager = null;
            }
        }

        /// <summary>
        /// While the service is uninitialized or disabled, calls are dropped silently; the error
        /// below fires only if initialization left no manager.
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

        /// <summary>
        /// Does nothing for a null, empty or unknown key. The removal reaches Swrve only when the
        /// dictionary is next pushed.
        /// </summary>
        public override void RemoveUserProperty(string key)
        {
            if (!string.IsNullOrEmpty(key) && m_UserProperties.ContainsKey(key))
            {
                m_UserProperties.Remove(key);
            }
        }

        /// <summary>
        /// Empty keys and null values are ignored, and an existing key is overwritten. Nothing is
        /// sent until UpdateUserProperties runs.
        /// </summary>
        public override void SetUserProperty(string key, string value)
        {
            if (!string.IsNullOrEmpty(key) && value != null)
            {
                m_UserProperties[key] = value;
            }
        }

        public override void UpdateUserProperties()
        {
            UpdateUserProperties(m_UserProperties);
        }

        /// <summary>
        /// Appends the timer's parameters in parentheses; for example, EventName "Level" and
        /// ParametersString "x" give "Level (x)".
        /// </summary>
        protected virtual string GetEventName(TelemetryTimer timer)
        {
            if (timer == null)
            {
                Debudge.LogWarning(DEBUG_TAG, "TelemetryTimer is null.");
                return string.Empty;
            }

            string eventName = string.Format("{0} ({1})", timer.EventName, timer.ParametersString);

            return eventName;
        }

        protected virtual void OnSwrveComponentInitialized()
        {
            UpdateUserProperties();
        }

        /// <summary>
        /// Static because it touches only SwrveComponent. It sends
        /// TIMED_EVENTS_LOAD_VALIDATION_FAILED_EVENT_NAME with a null payload, and drops it if the
        /// SDK is not yet initialised.
        /// </summary>
        private static void OnTimedEventsLoadValidationFailed()
        {
            if (SwrveComponent.Instance.SDK.Initialised)
            {
                SwrveComponent.Instance.SDK.NamedEvent(TIMED_EVENTS_LOAD_VALIDATION_FAILED_EVENT_NAME, null);
            }
        }

        /// <summary>
        /// Gates on the component's IsInitialized, whereas event sends gate on SDK.Initialised.
        /// </summary>
        private static void UpdateUserProperties(Dictionary<string, string> userProperties)
        {
            if (SwrveComponent.Instance.IsInitialized && userProperties != null)
            {
                SwrveComponent.Instance.SDK.UserUpdate(userProperties);
            }
        }

        /// <summary>
        /// The int cast applies before the division, so the bucket index is truncated. For example,
        /// 1234.7 with size 500 casts to 1234, divides to 2, and gives the range 1000 to 1499,
        /// "1000-1499".
        /// </summary>
        private string GetBucketName(float duration)
        {
            int bucketOrder = (int)duration / m_TimedEventsBucketSize;
            int rangeLower = bucketOrder * m_TimedEventsBucketSize;
            int rangeUpper = rangeLower + m_TimedEventsBucketSize - 1;

            return string.Format("{0}-{1}", rangeLower, rangeUpper);
        }

        private string GetLogFilePath()
        {
            if (m_TimedEventsManager != null && m_TimedEventsManager.Logger != null)
            {
                return m_TimedEventsManager.Logger.LogFilePath;
            }

            return string.Empty;
        }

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

            // Traced with AccumulatedTime 1234.7 and size 500: the bucket is "1000-1499", the
            // rounded duration is "1235", and the payload is {"1000-1499": "1235", "EventId": the
            // timer's id}.
            float duration = timer.AccumulatedTime;
            string bucketName = GetBucketName(duration);
            string roundedDuration = Mathf.Round(duration).ToString();
            string eventId = timer.EventId;
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { bucketName, roundedDuration },
                { EVENT_ID_PARAMETER_NAME, eventId }
            };
            string eventName = GetEventName(timer);

            // If the SDK is not initialised the event is dropped and not retried.
            if (SwrveComponent.Instance.SDK.Initialised)
            {
                SwrveComponent.Instance.SDK.NamedEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// The flag reaches the manager only if one already exists; Initialize does not copy it
        /// over, so set it after Initialize.
        /// </summary>
        private void SetDebugEnabled(bool value)
        {
            m_IsDebugEnabled = value;

            if (m_TimedEventsManager != null)
            {
                m_TimedEventsManager.IsDebugEnabled = value;
            }
        }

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
