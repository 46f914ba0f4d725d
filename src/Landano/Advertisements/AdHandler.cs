/*
 * Drives one ad request through an ordered list of AdEntry fallbacks, as a short-lived component
 * that destroys its own GameObject when finished. ManageAd or ManagePreloadRewardVideo arms it
 * through InitHandler. Each Update then takes the next entry and either asks for it to be cached
 * or for it to be shown. Status events from the current advertisement service reach
 * OnCallbackReceived. A failure or timeout re-arms Update so it tries the next entry, while a
 * dismissal or a cache success ends the run. OnDestroy unsubscribes and reports the result to the
 * caller's callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelraTia.Telemetry;
using UnityEngine;
using UnityEngine.SceneManagement;
using Landano.Advertisements.Services;
using Landano.Advertisements.Utilities;

namespace Landano.Advertisements
{
    public class AdHandler : MonoBehaviour
    {
        /// <summary>
        /// Flow action name that TriggerAgeGate passes to FlowManager.
        /// </summary>
        const string FLOW_ACTION_GO_TO_AGE_GATE_POPUP = "GO_TO_ADVERTISEMENT_AGE_GATE_POPUP";
        /// <summary>
        /// Prefix of the telemetry event key built in OnCallbackReceived.
        /// </summary>
        const string CACHE_RESULT = "ADCACHERESULT";
        const string UNKNOWN_LOCATION = "UNKNOWN";

        /// <summary>
        /// Entries in the order they are tried; m_CurrentAdEntryIndex is the position in this
        /// sequence.
        /// </summary>
        protected IOrderedEnumerable<AdConfig.AdEntry> m_AdEntryList;
        protected Action<bool> m_Callback;
        protected AdConfig.AdEntry m_AdBeingProcessed;
        protected AdConfig.AdType m_AdType = AdConfig.AdType.Interstitial;
        /// <summary>
        /// Starts as true so Update stays idle until InitHandler clears it. Afterwards, false means
        /// "start the next entry on the next Update".
        /// </summary>
        protected bool m_IsCurrentlyProcessingAd = true;
        protected bool m_AdFailed;
        protected bool m_PreloadSuccess;
        protected bool m_PreloadFailed;
        protected bool m_AdSuccess;
        protected bool m_IsPreloadAction;

        private int m_CurrentAdEntryIndex;
        private bool m_IsDestroyed;
        /// <summary>
        /// Listener volume captured in Awake. It is restored when an ad is dismissed or cached
        /// after AD_DISPLAYED muted the audio.
        /// </summary>
        private float m_AudioListenerVolume;

        /// <summary>
        /// Display mode: OnDestroy reports m_AdSuccess.
        /// </summary>
        public virtual void ManageAd(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback, bool testMode)
        {
            InitHandler(adEntry, callback, false);
        }

        /// <summary>
        /// Preload mode: OnDestroy reports m_PreloadSuccess. A null callback is allowed and skips
        /// the report.
        /// </summary>
        public virtual void ManagePreloadRewardVideo(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback = null)
        {
            InitHandler(adEntry, callback, true);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                AdvertisementStatusHandler.CurrentAdvertisementService.ResumeTimer();
            }
        }

        /// <summary>
        /// Subscribes to status events on the current service; OnDestroy removes the same handler.
        /// </summary>
        protected virtual void Awake()
        {
            m_AudioListenerVolume = AudioListener.volume;
            AdvertisementStatusHandler.CurrentAdvertisementService.OnAdStatusReceived += OnCallbackReceived;
        }

        // Assign any final action which includes callbacks and event handlers
        protected virtual void OnDestroy()
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.OnAdStatusReceived -= OnCallbackReceived;

            // The callback is cleared after it is called, so the caller hears the result at most
            // once.
            if (m_Callback != null)
            {
                if (m_IsPreloadAction)
                {
                    m_Callback(m_PreloadSuccess);
                }
                else
                {
                    m_Callback(m_AdSuccess);
                }

                m_Callback = null;
            }
        }

        /// <summary>
        /// Must run before Update can act, because clearing m_IsCurrentlyProcessingAd is what
        /// starts processing on the next frame.
        /// </summary>
        protected virtual void InitHandler(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback, bool isPreloading)
        {
            m_Callback = callback;
            m_AdEntryList = adEntry;
            m_IsPreloadAction = isPreloading;
            m_IsCurrentlyProcessingAd = false;
        }

        /// <summary>
        /// Announces AD_CACHE_REQUESTED and starts the AD_CACHING timer. OnCallbackReceived stops
        /// that timer when a status arrives.
        /// </summary>
        protected virtual void PreLoadAdService(string id)
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_REQUESTED);
            AdvertisementStatusHandler.CurrentAdvertisementService.StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType.AD_CACHING);
        }

        /// <summary>
        /// Same pattern as PreLoadAdService, but for displaying: AD_DISPLAY_REQUESTED and the
        /// AD_DISPLAY timer.
        /// </summary>
        protected virtual void CallService()
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_REQUESTED);
            AdvertisementStatusHandler.CurrentAdvertisementService.StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType.AD_DISPLAY);
        }

        protected virtual void HandleRewardResult(AdRewardInfo.eRewardResult status)
        {
            AdvertisementHelper.AdRewardResult(status);
        }

        protected virtual void CleanUpHandler()
        {
            // Both Update, when the list runs out, and OnCallbackReceived can call this. Destroy
            // only takes effect at the end of the frame, so the flag keeps the timers from being
            // stopped twice and Destroy from being called twice.
            if (!m_IsDestroyed)
            {
                AdvertisementStatusHandler.StopAdvertisementTimerForAllServices();
                Destroy(this.gameObject);
                m_IsDestroyed = true;
            }
        }

        protected virtual void TriggerAgeGate(Action<bool> callback = null)
        {
            // Does nothing for entries that have UseAgeGate off, and then the callback is never
            // called.
            if (m_AdBeingProcessed.UseAgeGate)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Label such as "Prefix : Location" for the popup; the callback travels to the
                // popup in PARAMETER.
                parameters["LOCATION"] = m_AdBeingProcessed.LocationPrefix + " : " + m_AdBeingProcessed.Location;
                parameters["PARAMETER"] = callback;

                FlowManager.Instance.TriggerAction(FLOW_ACTION_GO_TO_AGE_GATE_POPUP, parameters, null, LoadSceneMode.Additive);
            }
        }

        private void Update()
        {
            // Handles at most one entry per frame, and only after InitHandler or a failure
            // callback has cleared the flag.
            if (!m_IsCurrentlyProcessingAd)
            {
                m_IsCurrentlyProcessingAd = true;

                // Count() and ElementAt walk the sequence on each call. Example with 2 entries:
                // index 0 is processed and becomes 1; a failure re-arms and entry 1 is processed
                // (index 2); a second failure leads to 2 >= 2 and CleanUpHandler.
                if (m_CurrentAdEntryIndex < m_AdEntryList.Count())
                {
                    m_AdBeingProcessed = m_AdEntryList.ElementAt(m_CurrentAdEntryIndex);
                    m_CurrentAdEntryIndex++;
                    m_AdType = m_AdBeingProcessed.AdType();
                    AdvertisementHelper.CurrentAdType = m_AdType;

                    if (!m_AdFailed || !m_PreloadFailed)
                    {
                        if (m_IsPreloadAction)
                        {
                            PreLoadAdService(m_AdBeingProcessed.Id);
                        }
                        else
                        {
                            CallService();
                        }
                    }
                }
                else
                {
                    CleanUpHandler();
                }
            }
        }

        private void OnCallbackReceived(AdvertisementService adService)
        {
            // Example: Location "menu" gives the key ADCACHERESULT.MENU.<ServiceName>.<status>. A
            // null Location uses UNKNOWN instead.
            string location = m_AdBeingProcessed.Location == null ? UNKNOWN_LOCATION : m_AdBeingProcessed.Location.ToUpper();
            string eventKey = string.Format("{0}.{1}.{2}.{3}", CACHE_RESULT, location, adService.ServiceInfo.ServiceName, adService.AdvertisementStatus);
            TelemetryEvent cacheResult = new TelemetryEvent(eventKey);
            EllaRix.LogEvent(cacheResult, true);
            // The timer is stopped for every status, including statuses that none of the cases
            // below handle, which only log.
            adService.StopAdvertisementTimer();

            switch (adService.AdvertisementStatus)
            {
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED:
                    // Mutes game audio while the ad plays; it is restored only on AD_DISMISSED or
                    // AD_CACHE_SUCCESS.
                    AudioListener.volume = 0;
                    break;
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_TIME_OUT:
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED:
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED:
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_TIME_OUT:
                    m_AdFailed = false;
                    m_PreloadFailed = false;
                    // Re-arms Update so the next frame moves on to the next entry, or cleans up if
                    // none are left.
                    m_IsCurrentlyProcessingAd = false;
                    break;
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED:
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS:
                    AudioListener.volume = m_AudioListenerVolume;
                    // The run ends here with no further fallback. Destroying the object then
                    // triggers OnDestroy and the callback.
                    CleanUpHandler();
                    break;
            }
        }

    }
}
