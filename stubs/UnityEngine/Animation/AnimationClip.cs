// Stand-in for UnityEngine.AnimationClip (Unity engine, not available here): a named clip with a length and a
// wrap mode; it animates nothing.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }

        public WrapMode wrapMode { get; set; }
    }
}
