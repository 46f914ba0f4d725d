/*
 * Supplies user properties that are fixed for the session: the app version from
 * UnityEngine.Application.version and a device name from Utils.GetDeviceName. KeyValuePairs
 * returns a fresh dictionary on every read.
 */
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services.Properties
{
    public static class DefaultStaticUserProperties
    {
        public static IDictionary<string, string> KeyValuePairs
        {
            get { return GetKeyValuePairs(); }
        }

        public static class Keys
        {
            public const string APP_VERSION = "APP_VERSION";
            public const string DEVICE_NAME = "DEVICE_NAME";
        }

        /// <summary>
        /// The values are captured when the dictionary is built, unlike the delegate-based dynamic
        /// defaults.
        /// </summary>
        private static IDictionary<string, string> GetKeyValuePairs()
        {
            IDictionary<string, string> keyValuePairs = new Dictionary<string, string>()
            {
                { Keys.APP_VERSION, UnityEngine.Application.version },
                { Keys.DEVICE_NAME, Utils.GetDeviceName() }
            };

            return keyValuePairs;
        }
    }
}
