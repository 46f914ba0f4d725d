// Stand-in for UnityEngine.TextMesh (Unity engine, not available here): keeps its text settings, draws nothing.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;

        public float characterSize { get; set; } = 1f;

        public Font font { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
