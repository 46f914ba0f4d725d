// Stand-in for UnityEngine.GUILayoutOption (Unity engine, not available here).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
