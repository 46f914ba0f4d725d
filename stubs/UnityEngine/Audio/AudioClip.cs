// Stand-in for UnityEngine.AudioClip (Unity engine, not available here): a named clip with a length and sample
// format but no sound data.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // For placeholders made by reflection (Resources): an empty clip of length 0.
        private AudioClip() : this(string.Empty, 0, 1, 44100)
        {
        }

        internal AudioClip(string name, int samples, int channels, int frequency)
        {
            this.name = name;
            this.samples = samples < 0 ? 0 : samples;
            this.channels = channels < 1 ? 1 : channels;
            this.frequency = frequency < 1 ? 44100 : frequency;
        }

        public int samples { get; }

        public int channels { get; }

        public int frequency { get; }

        public float length
        {
            get { return (float)samples / frequency; }
        }
    }
}
