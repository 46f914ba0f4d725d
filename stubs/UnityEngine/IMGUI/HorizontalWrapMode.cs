// Stand-in for UnityEngine.HorizontalWrapMode and VerticalWrapMode (Unity engine, not available here).
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1,
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1,
    }
}
