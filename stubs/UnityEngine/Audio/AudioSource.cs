// Stand-in for UnityEngine.AudioSource (Unity engine, not available here): nothing is heard, but the playback
// position follows Time.unscaledTime, so isPlaying stays true for the clip's length (divided by the pitch)
// and callbacks waiting on it fire. Pause keeps the position, Stop and the clip's end rewind it.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Running;
        private bool m_Paused;
        private float m_Position;
        private float m_StartTime;
        private float m_StartPosition;
        private float m_OneShotEnd;
        private float m_OneShotRemaining;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    Stop();
                }
                m_Clip = value;
            }
        }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                Refresh();
                return m_Running || m_OneShotEnd > Now;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                return m_Running ? Math.Max(0f, CurrentPosition()) : m_Position;
            }
            set
            {
                float length = m_Clip != null ? m_Clip.length : 0f;
                float position = Math.Min(Math.Max(value, 0f), length);
                if (m_Running)
                {
                    m_StartTime = Now;
                    m_StartPosition = position;
                }
                else
                {
                    m_Position = position;
                }
            }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
            set { time = m_Clip != null ? (float)value / m_Clip.frequency : 0f; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null)
            {
                return;
            }
            Refresh();
            float position = m_Running ? 0f : m_Position;
            m_Running = true;
            m_Paused = false;
            m_StartTime = Now + Math.Max(0f, delay);
            m_StartPosition = position;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, which plays the clip at the source's
        /// volume times volumeScale; here the one-shot only keeps isPlaying true until the latest
        /// pending one-shot would end.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            m_OneShotEnd = Math.Max(m_OneShotEnd, Now + clip.length / Rate);
        }

        public void Stop()
        {
            m_Running = false;
            m_Paused = false;
            m_Position = 0f;
            m_OneShotEnd = 0f;
            m_OneShotRemaining = 0f;
        }

        public void Pause()
        {
            Refresh();
            if (m_Running)
            {
                m_Position = Math.Max(0f, CurrentPosition());
                m_Running = false;
                m_Paused = true;
            }
            if (m_OneShotEnd > Now)
            {
                m_OneShotRemaining = m_OneShotEnd - Now;
                m_OneShotEnd = 0f;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (!m_Paused)
            {
                return;
            }
            m_Paused = false;
            if (m_Position > 0f || m_OneShotRemaining <= 0f)
            {
                m_Running = m_Clip != null;
                m_StartTime = Now;
                m_StartPosition = m_Position;
            }
            if (m_OneShotRemaining > 0f)
            {
                m_OneShotEnd = Now + m_OneShotRemaining;
                m_OneShotRemaining = 0f;
            }
        }

        private static float Now
        {
            get { return Time.unscaledTime; }
        }

        private float Rate
        {
            get
            {
                // Only the size of the pitch counts, so a negative pitch still moves the position
                // forward here, unlike Unity, which plays the clip backwards; a pitch closer to
                // zero than 0.0001 counts as 0.0001.
                float rate = Math.Abs(pitch);
                return rate < 0.0001f ? 0.0001f : rate;
            }
        }

        private float CurrentPosition()
        {
            float position = m_StartPosition + (Now - m_StartTime) * Rate;
            float length = m_Clip != null ? m_Clip.length : 0f;
            if (loop && length > 0f && position > 0f)
            {
                position %= length;
            }
            return position;
        }

        // A source whose clip ran out (not looping), lost its clip, or was switched off stops and rewinds.
        private void Refresh()
        {
            if (!m_Running && m_OneShotEnd <= 0f)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Stop();
                return;
            }
            if (m_Running && (m_Clip == null || (!loop && m_StartPosition + (Now - m_StartTime) * Rate >= m_Clip.length)))
            {
                m_Running = false;
                m_Position = 0f;
            }
        }
    }
}
