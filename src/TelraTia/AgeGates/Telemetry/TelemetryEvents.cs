/*
 * Sends one analytics event when an age gate ends. The event name is built from the firing
 * location, the challenge type and the result, and the context, location and attempt count go with
 * it as string parameters.
 */
using System.Collections.Generic;
using TelraTia.Telemetry;

namespace TelraTia.AgeGates.Telemetry
{
    public static class TelemetryEvents
    {
        private const string ATTEMPTS_KEY = "attempts";
        private const string CONTEXT_KEY = "context";
        private const string LOCATION_KEY = "location";

        /// <summary>
        /// Logs how an age gate ended, named as its open event is: "[firingLocation.]AgeGate.{challengeType}.{result}".
        /// </summary>
        public static void LogResult(string contextName, string location, AgeGate.eChallengeType challengeType,
                                     AgeGate.eResult result, int attempts, string firingLocation)
        {
            // With a firing location the name is prefixed by it and a dot. With none, it starts at
            // "AgeGate.", for example "AgeGate.SEQUENCE.{result}".
            string firingLocationString = string.IsNullOrEmpty(firingLocation) ? string.Empty : firingLocation + ".";

            // Null context or location become empty strings, so every event carries all three
            // keys.
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { CONTEXT_KEY, contextName ?? string.Empty },
                { LOCATION_KEY, location ?? string.Empty },
                { ATTEMPTS_KEY, attempts.ToString() }
            };

            EllaRix.LogEvent(string.Format("{0}AgeGate.{1}.{2}", firingLocationString, challengeType, result), parameters, true);
        }
    }
}
