/*
 * Adapts the telemetry service interface to FlurryTracking: timed events are forwarded to it, and
 * the user-property members do nothing.
 */
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
    public class FlurryTelemetryService : TelemetryService
    {
        public const string SERVICE_NAME = "Flurry";
        private const string DEBUG_TAG = @"FLURRY_TELEMETRY_SERVICE";

        public override string Name
        {
            get { return SERVICE_NAME; }
        }

        public override void Initialize(string saveManagerKey)
        {
            // Once m_IsInitialized is set, repeat calls return early and skip the base setup.
            if (m_IsInitialized)
            {
                return;
            }

            base.Initialize(saveManagerKey);
        }

        /// <summary>
        /// Forwards the name and parameters unchanged.
        /// </summary>
        public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            FlurryTracking.Instance.StartTimedEvent(eventName, parameters);
        }

        public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            FlurryTracking.Instance.EndTimedEvent(eventName, parameters);
        }

        /// <summary>
        /// User-property calls that reach this service have no effect.
        /// </summary>
        public override void RemoveUserProperty(string key)
        {
            // do nothing
        }

        public override void SetUserProperty(string key, string value)
        {
            // do nothing
        }

        public override void UpdateUserProperties()
        {
            // do nothing
        }
    }
}
