using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TelraTia.Telemetry.TimedEvents
{
    /// <summary>
    /// Writes the timed events' activity to a log file under the persistent data path. Lines are buffered and
    /// appended to the file when the buffer reaches the flush threshold or on Flush.
    /// </summary>
    public class TimedEventsLogger
    {
        private const string DEBUG_TAG = "TIMED_EVENTS_LOGGER";
        private const string LOG_FOLDER = "TimedEvents";
        private const string LOG_EXTENSION = ".log";

        private readonly List<string> m_Lines = new List<string>();
        private readonly string m_LogFilePath;

        public TimedEventsLogger(string name)
        {
            m_LogFilePath = Path.Combine(Path.Combine(Application.persistentDataPath, LOG_FOLDER), name + LOG_EXTENSION);
        }

        public string LogFilePath
        {
            get { return m_LogFilePath; }
        }

        public bool IsDebugEnabled { get; set; }

        public bool IsLoggingEnabled { get; set; }

        /// <summary>
        /// Number of buffered lines that makes Log flush to the file.
        /// </summary>
        public float FlushThreshold { get; set; }

        public void Log(string format, params object[] args)
        {
            string message = string.Format(format, args);

            if (IsDebugEnabled)
            {
                Debudge.Log(DEBUG_TAG, message);
            }

            if (IsLoggingEnabled)
            {
                m_Lines.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, message));
                if (m_Lines.Count >= FlushThreshold)
                {
                    Flush();
                }
            }
        }

        public void Flush()
        {
            if (m_Lines.Count == 0)
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(m_LogFilePath));
            File.AppendAllLines(m_LogFilePath, m_Lines);
            m_Lines.Clear();
        }
    }
}
