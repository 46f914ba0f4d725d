/*
 * Keeps the running timers in a table keyed by event name and stores them through SaveManager as a
 * JSON array of timer hashtables, so they carry over into a later session. StartTimedEvent,
 * EndTimedEvent, the IsPaused setter and the per-frame OnUpdate each call EnsureLoaded first. That
 * call merges the saved timers into the table once a SaveManager instance exists. Each change of
 * state then calls Save, which samples every timer at one timestamp before encoding. Pausing
 * pauses or resumes all timers together. Activity lines go to a TimedEventsLogger named after the
 * save key, which flushes when its buffer reaches FlushThreshold or when OnUpdate forces it every
 * AutoFlushInterval seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.Telemetry.TimedEvents
{
    /// <summary>
    /// Measures timed events on the game's clock (Time.realtimeSinceStartup): a timer runs from StartTimedEvent to
    /// EndTimedEvent, stands still while the manager is paused, and is reported through OnEventEnded. Running timers
    /// are saved under the SaveManager key every AutoSaveInterval seconds, and resume in the next session.
    /// </summary>
    public class TimedEventsManager
    {
        private const string DEBUG_TAG = "TIMED_EVENTS_MANAGER";
        /// <summary>
        /// Seconds between the flushes that OnUpdate forces, whether or not the buffer has reached
        /// the flush threshold.
        /// </summary>
        private const float DEFAULT_AUTO_FLUSH_INTERVAL = 30f;
        private const float DEFAULT_AUTO_SAVE_INTERVAL = 10f;
        /// <summary>
        /// Buffered log lines at which the logger flushes by itself; the value is handed to the
        /// logger through the FlushThreshold property.
        /// </summary>
        private const float DEFAULT_FLUSH_THRESHOLD = 20f;

        public event Action<TelemetryTimer> OnEventEnded;
        public event Action OnLoadValidationFailed;

        /// <summary>
        /// Running timers by event name; a name holds at most one timer, so starting a name again
        /// replaces the old entry.
        /// </summary>
        private readonly Dictionary<string, TelemetryTimer> m_Timers = new Dictionary<string, TelemetryTimer>();
        private readonly string m_SaveManagerKey;
        private readonly TimedEventsLogger m_Logger;
        /// <summary>
        /// Set once EnsureLoaded has read the save, even if the save was empty or invalid; it stays
        /// false while no SaveManager instance exists, so the read is tried again on the next call.
        /// </summary>
        private bool m_IsLoaded;
        private bool m_IsPaused;
        private bool m_IsDebugEnabled;
        private bool m_IsLoggingEnabled;
        /// <summary>
        /// Realtime of the last Save call, stamped even when no SaveManager existed; OnUpdate saves
        /// again once AutoSaveInterval has passed since then.
        /// </summary>
        private float m_LastSaveTime;
        private float m_LastFlushTime;

        /// <summary>
        /// The logger's file is named after the save key, so two managers built with the same key
        /// share both their saved timers and their log file.
        /// </summary>
        public TimedEventsManager(string saveManagerKey)
        {
            m_SaveManagerKey = saveManagerKey;
            m_Logger = new TimedEventsLogger(saveManagerKey);
            AutoFlushInterval = DEFAULT_AUTO_FLUSH_INTERVAL;
            AutoSaveInterval = DEFAULT_AUTO_SAVE_INTERVAL;
            FlushThreshold = DEFAULT_FLUSH_THRESHOLD;
            // Both intervals count from construction, so the first automatic save or flush comes
            // no sooner than one full interval later.
            m_LastSaveTime = m_LastFlushTime = Now;

            UpdateRunner.UpdateCallback += OnUpdate;
        }

        public bool IsPaused
        {
            get { return m_IsPaused; }
            set { SetPaused(value); }
        }

        public float AutoFlushInterval { get; set; }

        public float AutoSaveInterval { get; set; }

        public float FlushThreshold
        {
            get { return m_Logger.FlushThreshold; }
            set { m_Logger.FlushThreshold = value; }
        }

        public TimedEventsLogger Logger
        {
            get { return m_Logger; }
        }

        public bool IsDebugEnabled
        {
            get { return m_IsDebugEnabled; }
            set { m_IsDebugEnabled = value; m_Logger.IsDebugEnabled = value; }
        }

        public bool IsLoggingEnabled
        {
            get { return m_IsLoggingEnabled; }
            set { m_IsLoggingEnabled = value; m_Logger.IsLoggingEnabled = value; }
        }

        /// <summary>
        /// Time.realtimeSinceStartup ignores Time.timeScale and starts again from zero at each
        /// launch, so saved timers hold an accumulated time and are resumed against the new
        /// session's clock.
        /// </summary>
        private static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        /// <summary>
        /// Starts timing an event; starting one that already runs starts it over.
        /// </summary>
        public void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            // An empty name is dropped before loading and without a warning, unlike in
            // EndTimedEvent.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EnsureLoaded();

            // A fresh timer replaces any running timer of the same name, which drops that timer's
            // time without reporting it.
            TelemetryTimer timer = new TelemetryTimer(eventName, parameters);
            // While the manager is paused the timer is stored without Resume and counts nothing
            // until SetPaused(false) resumes every timer.
            if (!m_IsPaused)
            {
                timer.Resume(Now);
            }
            m_Timers[eventName] = timer;
            m_Logger.Log("Start {0} ({1}) id {2}", eventName, timer.ParametersString, timer.EventId);

            // Saved at once, so the start is kept even if the session ends before the next
            // automatic save.
            Save();
        }

        /// <summary>
        /// Stops timing an event, adds the given parameters to it and reports it through OnEventEnded.
        /// </summary>
        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            // Loading before the lookup lets an event started in an earlier session be ended in
            // this one.
            EnsureLoaded();

            TelemetryTimer timer;
            if (string.IsNullOrEmpty(eventName) || !m_Timers.TryGetValue(eventName, out timer))
            {
                Debudge.LogWarningFormat(DEBUG_TAG, "Timed event \"{0}\" was not started.", eventName);
                return;
            }

            // Pausing at Now stops the clock before AccumulatedTime is read, both for the log line
            // and by OnEventEnded handlers.
            timer.Pause(Now);
            timer.AddParameters(parameters);
            // Removed before Save, so the ended event no longer appears in the stored list.
            m_Timers.Remove(eventName);
            m_Logger.Log("End {0} ({1}) id {2} after {3:0.###} s", eventName, timer.ParametersString, timer.EventId, timer.AccumulatedTime);

            Save();

            // Handlers run only after the timer has left the table and the save has been written.
            if (OnEventEnded != null)
            {
                OnEventEnded(timer);
            }
        }

        private void SetPaused(bool value)
        {
            EnsureLoaded();

            // Setting the current value again returns early, so this path never pauses or resumes
            // a timer twice in a row.
            if (m_IsPaused == value)
            {
                return;
            }

            m_IsPaused = value;
            // A single timestamp is used for every timer, so all of them pause or resume at the
            // same instant.
            float now = Now;
            foreach (TelemetryTimer timer in m_Timers.Values)
            {
                if (value)
                {
                    timer.Pause(now);
                }
                else
                {
                    timer.Resume(now);
                }
            }
            m_Logger.Log(value ? "Paused" : "Resumed");

            Save();
        }

        private void OnUpdate()
        {
            EnsureLoaded();

            float now = Now;
            // Automatic saves run only while timers exist; with none, nothing in the table has
            // changed since the last Save.
            if (m_Timers.Count > 0 && now - m_LastSaveTime >= AutoSaveInterval)
            {
                Save();
            }

            // The flush clock restarts even when the buffer is empty, because Flush simply returns
            // when there are no lines.
            if (now - m_LastFlushTime >= AutoFlushInterval)
            {
                m_LastFlushTime = now;
                m_Logger.Flush();
            }
        }

        /// <summary>
        /// Restores the timers saved by an earlier session, once. Invalid saved data is dropped and reported through
        /// OnLoadValidationFailed.
        /// </summary>
        private void EnsureLoaded()
        {
            // While no SaveManager exists the flag stays false and each later call tries again;
            // once it is set, a manager loads at most once.
            if (m_IsLoaded || SaveManager.IsInstanceNull)
            {
                return;
            }
            m_IsLoaded = true;

            // An empty string, the default, means nothing was saved, and leaves the table as it
            // is.
            string saved = SaveManager.Instance.Load(m_SaveManagerKey, string.Empty);
            if (string.IsNullOrEmpty(saved))
            {
                return;
            }

            List<TelemetryTimer> loaded = new List<TelemetryTimer>();
            // The save has to decode to a JSON array in which every entry yields a timer; a single
            // bad entry rejects the whole save, and no timer from it is kept.
            ArrayList entries = LandanoJson.jsonDecode(saved) as ArrayList;
            bool isValid = entries != null;
            if (isValid)
            {
                foreach (object entry in entries)
                {
                    TelemetryTimer timer = TelemetryTimer.FromHashtable(entry as Hashtable);
                    if (timer == null)
                    {
                        isValid = false;
                        break;
                    }
                    loaded.Add(timer);
                }
            }

            if (!isValid)
            {
                Debudge.LogWarningFormat(DEBUG_TAG, "Saved timed events under \"{0}\" are invalid and were dropped.", m_SaveManagerKey);
                // The invalid save is overwritten with an empty string, so a later load finds
                // nothing instead of failing on it again.
                SaveManager.Instance.Save(m_SaveManagerKey, string.Empty);
                if (OnLoadValidationFailed != null)
                {
                    OnLoadValidationFailed();
                }
                return;
            }

            // Timers already started this session, for example by a Start while SaveManager was
            // still null, win over saved timers of the same name, and the saved ones are skipped.
            float now = Now;
            foreach (TelemetryTimer timer in loaded)
            {
                if (!m_Timers.ContainsKey(timer.EventName))
                {
                    if (!m_IsPaused)
                    {
                        // Restored timers restart from this session's Now, or wait for
                        // SetPaused(false) while the manager is paused.
                        timer.Resume(now);
                    }
                    m_Timers[timer.EventName] = timer;
                    m_Logger.Log("Restored {0} ({1}) id {2} at {3:0.###} s", timer.EventName, timer.ParametersString, timer.EventId, timer.AccumulatedTime);
                }
            }
        }

        private void Save()
        {
            // Stamped before the SaveManager check, so the automatic-save interval restarts even
            // when nothing could be written.
            m_LastSaveTime = Now;
            if (SaveManager.IsInstanceNull)
            {
                return;
            }

            ArrayList entries = new ArrayList();
            foreach (TelemetryTimer timer in m_Timers.Values)
            {
                // Each timer is sampled at the one save timestamp before ToHashtable, so every
                // entry reflects the same instant.
                timer.Sample(m_LastSaveTime);
                entries.Add(timer.ToHashtable());
            }
            SaveManager.Instance.Save(m_SaveManagerKey, LandanoJson.jsonEncode(entries, false, false));
        }
    }
}
