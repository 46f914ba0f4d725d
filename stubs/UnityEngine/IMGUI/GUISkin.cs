// Stand-in for UnityEngine.GUISkin (Unity engine, not available here): the styles GUI.skin hands out.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();

        public GUIStyle label { get; set; } = new GUIStyle();

        public GUIStyle textArea { get; set; } = new GUIStyle();

        public GUIStyle button { get; set; } = new GUIStyle();

        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();

        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }
}
