/*
 * Sends launch-time telemetry once the Swrve component is initialized: if it already is, the
 * events fire at once; otherwise the trigger is added to the component's initialization callback.
 * The trigger starts two timed events, then logs the user's paid status, system language and three
 * audio preferences, each as a separate event with one "result" parameter. Every event goes to
 * EllaRix with false as the last argument.
 */
using System;
using System.Collections.Generic;
using TelraTia.UnityIAP;
using TelraTia.Telemetry;
using UserPreferences = TelraTia.Settings.Configurations.UserPreferences;
using UnityEngine;
using UnityEngine.Assertions;


namespace TelraTia.Initialization.Telemetry
{
    public static class TelemetryEvents
    {
        #region Launch methods.
        /// <summary>
        /// Runs as a post-initialization action from AppInitializer. With no Swrve instance
        /// present, IsSwrveInitialized is false and the trigger is registered on the static
        /// callback field.
        /// </summary>
        public static void Launch()
        {
            if (IsSwrveInitialized())
            {
                TriggerTelemetryEvents();
            }
            else
            {
                RegisterSwrveInitializationCallback(TriggerTelemetryEvents);
            }
        }
        #endregion


        #region Query methods.
        private static bool IsSwrveInitialized()
        {
            bool isSwrveInitialized = false;

            // Checking IsInstanceNull first avoids touching Instance when no component exists; the
            // result then stays false.
            if (!SwrveComponent.IsInstanceNull) 
            {
                isSwrveInitialized = SwrveComponent.Instance.IsInitialized;
            }

            return isSwrveInitialized;
        }


        private static bool IsIapTimerRecorded()
        {
            bool result = false;

            // Passes false as the default, so a missing saved value counts as not recorded and the
            // first-served timer starts.
            result = SaveManager.Instance.Load("IAPTimerRecorded", result);

            return result;
        }


        private static SystemLanguage GetSystemLanguage()
        {
            SystemLanguage result = SystemLanguage.Unknown;

            // Falls back to SystemLanguage.Unknown, which is logged as "Unknown", when no
            // localization manager exists.
            if (!LocalizationManager.IsInstanceNull) 
            {
                result = LocalizationManager.Instance.CurrentSystemLanguage;
            }

            return result;
        }


        private static bool IsMusicAudioEnabled()
        {
            bool result = false;

            result = UserPreferences.MusicEnabled;

            return result;
        }

        private static bool IsPaidUser()
        {
            bool result = false;

            result = TelraTia.UnityIAP.StoreUtility.IsAnyProductPurchased();

            return result;
        }


        private static bool IsSoundEffectAudioEnabled()
        {
            bool result = false;

            result = UserPreferences.SoundEffectsEnabled;

            return result;
        }


        private static bool IsVoiceoverAudioEnabled()
        {
            bool result = false;

            result = UserPreferences.VoiceoversEnabled;

            return result;
        }
        #endregion


        #region Telemetry method.
        private static void LogTelemetryEvent(string eventName, Dictionary<string, string> parameters)
        {
            // Log event to telemetry.
            EllaRix.LogEvent(eventName, parameters, false);
        }
        #endregion


        #region Subscribe methods.
        private static void RegisterSwrveInitializationCallback(Action callback)
        {
            // Adds a delegate to the static m_OnSwrveInitialized field. Each call adds one more
            // handler, and this class never removes it.
            SwrveComponent.m_OnSwrveInitialized += callback.Invoke;
        }


        private static void StartTimedEvent(string eventName)
        {
            EllaRix.StartTimedEvent(eventName, null, false);
        }    
        #endregion


        #region Local event triggers.
        /// <summary>
        /// The IAP timer starts only while the saved flag is false; the launch-to-home timer starts
        /// every time this runs.
        /// </summary>
        private static void TriggerTelemetryEvents()
        {
            // Check whether the IAP timer has been recorded.
            if (!IsIapTimerRecorded())
            {
                // Track length of time until an IAP is first served.
                StartTimedEvent("Timer.IAPFirstServed");
            }

            // Track length of time from app launch to viewing main menu.
            StartTimedEvent("Timer.AppLaunchToHome");

            // One dictionary is reused for every event, and each event overwrites the single
            // "result" key before logging, so every event carries exactly one parameter.
            var parameters = new Dictionary<string, string>();

            // Telemetry: Log Payment Status (Free Vs Paid).
            parameters["result"] = IsPaidUser() ? "PAID" : "FREE";
            LogTelemetryEvent("Session_User_Type", parameters);

            // Log the device language.
            SystemLanguage language = GetSystemLanguage(); 
            // Enum ToString gives the member name, for example SystemLanguage.English becomes
            // "English".
            parameters["result"] = language.ToString();
            LogTelemetryEvent("Settings.Settings_Language", parameters);

            // Log the music setting.
            parameters["result"] = IsMusicAudioEnabled() ? "On" : "Off";
            LogTelemetryEvent("Settings.Settings_Music", parameters);

            // Log the sound effect setting.
            parameters["result"] = IsSoundEffectAudioEnabled() ? "On" : "Off";
            LogTelemetryEvent("Settings.Settings_SoundEffects", parameters);

            // Log the voiceover setting.
            parameters["result"] = IsVoiceoverAudioEnabled() ? "On" : "Off";
            LogTelemetryEvent("Settings.Settings_VoiceOvers", parameters);
        }        
        #endregion
    } // TelemetryEvents (class)
} // TelraTia.Initialization.Telemetry (namespace)
