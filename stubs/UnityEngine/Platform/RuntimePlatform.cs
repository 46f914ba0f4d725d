// Stand-in for UnityEngine.RuntimePlatform (Unity engine, not available here): the platforms src compares against.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        tvOS = 31
    }
}
