// Stand-in for UnityEngine.AudioListener (Unity engine, not available here): the global volume and pause switch.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }
    }
}
