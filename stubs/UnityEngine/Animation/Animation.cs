// Stand-in for UnityEngine.Animation (Unity engine, not available here): clips by name with their play state;
// playing lasts the clip's length (by Time.time), nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        private AnimationClip m_Clip;
        private List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                Find(null);
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                Find(null);
                foreach (AnimationState state in m_States)
                {
                    if (state.Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.Playing;
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                return false;
            }
            // Every other enabled state is stopped and rewound, whatever its layer; this stub has
            // no layers, unlike Unity, whose default play mode stops only the animations in the
            // same layer as the one started.
            foreach (AnimationState other in m_States)
            {
                if (other != state && other.enabled)
                {
                    other.enabled = false;
                    other.time = 0f;
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
            }
            return true;
        }

        public void Stop()
        {
            Find(null);
            foreach (AnimationState state in m_States)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, where Sample applies the current state of each enabled
        /// animation to the animated objects at once; here it changes nothing, not even a play
        /// state.
        /// </summary>
        public void Sample()
        {
        }

        private AnimationState Find(string name)
        {
            // A copy made by Object.Instantiate starts without states: the default clip gets its state back here.
            if (m_States == null)
            {
                m_States = new List<AnimationState>();
            }
            if (m_Clip != null && !m_States.Exists(s => s.clip == m_Clip))
            {
                m_States.Add(new AnimationState(m_Clip, m_Clip.name));
            }
            foreach (AnimationState state in m_States)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }
    }
}
