// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): play state only, no particles.
namespace UnityEngine
{
    /// <summary>
    /// Only play, pause and stop flags are kept; Clear and Emit do nothing here, while Unity
    /// removes or spawns particles.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public bool isPaused { get; private set; }

        public bool isStopped
        {
            get { return !isPlaying && !isPaused; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
            isPaused = false;
            if (withChildren)
            {
                ForChildren(child => child.Play(false));
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
            isPaused = false;
            if (withChildren)
            {
                ForChildren(child => child.Stop(false));
            }
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                isPaused = true;
            }
        }

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }

        private void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (child != this)
                {
                    action(child);
                }
            }
        }
    }
}
