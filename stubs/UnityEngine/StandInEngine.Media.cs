// Part of the UnityEngine stand-in's host-only API (the game never calls it): clips with a length for the host
// and tests, since Unity's AudioClip and AnimationClip get their length from imported assets.
namespace UnityEngine
{
    public static partial class StandInEngine
    {
        public static AudioClip CreateAudioClip(string name, float lengthSeconds, int frequency = 44100, int channels = 2)
        {
            return new AudioClip(name, (int)System.Math.Round(lengthSeconds * frequency), channels, frequency);
        }

        public static AnimationClip CreateAnimationClip(string name, float lengthSeconds, WrapMode wrapMode = WrapMode.Default)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = lengthSeconds;
            clip.wrapMode = wrapMode;
            return clip;
        }
    }
}
