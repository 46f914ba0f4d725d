using System;
using System.Collections.Generic;
using TelraTia.Telemetry.Services.Properties;

namespace TelraTia.Telemetry.Services
{
    public static class TelemetryServiceManager
    {
        private static readonly Dictionary<string, TelemetryService> m_Services;
        private static readonly UserProperties m_UserProperties;

        static TelemetryServiceManager()
        {
            m_Services = new Dictionary<string, TelemetryService>();
            m_UserProperties = new UserProperties();
            m_UserProperties.LoadDefaults();

            // subscribe to all relevant changes to update user properties
            TelemetryLocationInfo.InfoChanged += UpdateUserProperties;
            LocalizationManager.Instance.LocaleChanged += UpdateUserProperties;
        }

        /// <summary>
        /// Keyed map of current user properties.
        /// </summary>
        public static IDictionary<string, string> UserProperties => m_UserProperties.KeyValuePairs;

        /// <summary>
        /// Create an instance of a telemetry service for a given service type.
        /// </summary>
        public static T CreateService<T>(string saveManagerKey) where T : TelemetryService, new()
        {
            var key = typeof(T).ToString();
            if (m_Services.ContainsKey(key))
            {
                return (T)m_Services[key];
            }

            var service = new T();
            service.Initialize(saveManagerKey);
            m_Services.Add(key, service);

            SetServiceUserProperties(service, m_UserProperties);

            return service;
        }

        /// <summary>
        /// Destroy an instance of a telemetry service for a given service type.
        /// </summary>
        public static void DestroyService<T>() where T : TelemetryService
        {
            var key = typeof(T).ToString();
            if (m_Services.ContainsKey(key))
            {
                m_Services.Remove(key);
            }
        }

        /// <summary>
        /// Get an instance of a telemetry service for a given service type.
        /// </summary>
        public static T GetService<T>() where T : TelemetryService
        {
            var key = typeof(T).ToString();
            return m_Services.ContainsKey(key) ? (T)m_Services[key] : null;
        }

        /// <summary>
        /// Wrapper to conveniently start a timed event across registered service types.
        /// </summary>
        public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            foreach (var serviceInstance in m_Services)
            {
                serviceInstance.Value.StartTimedEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// Wrapper to conveniently end a timed event across registered service types.
        /// </summary>
        public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            foreach (var serviceInstance in m_Services)
            {
                serviceInstance.Value.EndTimedEvent(eventName, parameters);
            }
        }

        /// <summary>
        /// Get a user attribute value based on a key from the set of user properties.
        /// </summary>
        public static string GetUserProperty(string key)
        {
            return m_UserProperties.Get(key);
        }

        /// <summary>
        /// Remove a user attribute value based on a key from the set of user properties.
        /// </summary>
        public static void RemoveUserProperty(string key)
        {
            m_UserProperties.Remove(key);

            // update instances
            foreach (var serviceInstance in m_Services)
            {
                serviceInstance.Value.RemoveUserProperty(key);
            }
        }

        /// <summary>
        /// Set a user attribute value to a dynamic getter based on a key for the set of user properties.
        /// </summary>
        public static void SetUserProperty(string key, Func<string> value)
        {
            m_UserProperties.Set(key, value);

            // update instances
            UpdateUserProperties();
        }

        /// <summary>
        /// Set a user attribute value based on a key for the set of user properties.
        /// </summary>
        public static void SetUserProperty(string key, string value)
        {
            m_UserProperties.Set(key, value);

            // update instances
            UpdateUserProperties();
        }

        /// <summary>
        /// Set a collection of key/value pairs to user attribute values for the set of user properties.
        /// </summary>
        public static void SetUserProperties(System.Collections.IDictionary properties)
        {
            foreach (string key in properties.Keys)
            {
                var value = properties[key];
                if (value != null)
                {
                   m_UserProperties.Set(key, value.ToString());
                }
            }

            UpdateUserProperties();
        }

        /// <summary>
        /// Force an update of any user properties on the registered service instances.
        /// </summary>
        public static void UpdateUserProperties()
        {
            foreach (var serviceInstance in m_Services)
            {
                SetServiceUserProperties(serviceInstance.Value, m_UserProperties);
                serviceInstance.Value.UpdateUserProperties();
            }
        }

        private static void SetServiceUserProperties(TelemetryService service, UserProperties properties)
        {
            if (service != null && properties != null)
            {
                foreach (var pair in properties.KeyValuePairs)
                {
                    service.SetUserProperty(pair.Key, pair.Value);
                }
            }
        }
    }
}
