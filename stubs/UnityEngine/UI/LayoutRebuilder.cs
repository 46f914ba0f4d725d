// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity engine, not available here): layout is not computed, so rebuilds do nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
