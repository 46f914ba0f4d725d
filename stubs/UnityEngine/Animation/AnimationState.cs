// Stand-in for UnityEngine.AnimationState (Unity engine, not available here): the play head of one clip in an
// Animation, advanced by Time.time times its speed while it plays.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        private float m_BaseTime;
        private float m_BaseStamp;
        private float m_Speed = 1f;
        private bool m_Enabled;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; }

        public string name { get; set; }

        /// <summary>
        /// Stored only: this stub blends nothing, so the weight changes neither time nor play
        /// state, unlike Unity, where it sets how much the clip counts when animations are blended.
        /// </summary>
        public float weight { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public bool enabled
        {
            get
            {
                Refresh();
                return m_Enabled;
            }
            set
            {
                Rebase();
                m_Enabled = value;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Rebase();
                m_Speed = value;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                return Current();
            }
            set
            {
                m_BaseTime = value;
                m_BaseStamp = Time.time;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        // Plays until the end for Once/Default (then stops and rewinds); other wrap modes play until stopped.
        internal bool Playing
        {
            get { return enabled; }
        }

        private float Current()
        {
            return m_Enabled ? m_BaseTime + (Time.time - m_BaseStamp) * m_Speed : m_BaseTime;
        }

        private void Rebase()
        {
            m_BaseTime = Current();
            m_BaseStamp = Time.time;
        }

        private void Refresh()
        {
            if (!m_Enabled || (wrapMode != WrapMode.Default && wrapMode != WrapMode.Once))
            {
                return;
            }
            float current = Current();
            if ((m_Speed >= 0f && current >= length) || (m_Speed < 0f && current <= 0f))
            {
                m_Enabled = false;
                m_BaseTime = 0f;
                m_BaseStamp = Time.time;
            }
        }
    }
}
