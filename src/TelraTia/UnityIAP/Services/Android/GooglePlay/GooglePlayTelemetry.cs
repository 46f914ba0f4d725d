/*
 * Logs a debug telemetry event when purchases are cleared, passing the event name through one
 * helper with no extra data.
 */
using TelraTia.Telemetry;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
    internal static class GooglePlayTelemetry
    {
        public static void OnPurchasesCleared()
        {
            GooglePlayTelemetry.LogDebugEvent(EventNames.PURCHASES_CLEARED);
        }

        #region Helper Methodss
        /// <summary>
        /// Every event from this class goes through here with null as the second argument.
        /// </summary>
        private static void LogDebugEvent(string eventName)
        {
            EllaRix.LogDebug(eventName, null);
        }
        #endregion // Helper Methods

        #region Events
        private static class EventNames
        {
            public const string PURCHASES_CLEARED = "PurchasesCleared";
        }
        #endregion // Events
    }
} // TelraTia.UnityIAP.Services.Android.GooglePlay
