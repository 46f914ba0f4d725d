// Stand-in for UnityEngine.GUIStyle (Unity engine, not available here): settings only, nothing is drawn.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
            normal = new GUIStyleState();
        }

        public GUIStyle(GUIStyle other)
        {
            // Copies only these fields; Unity's copy constructor copies the whole style.
            normal = new GUIStyleState();
            if (other != null)
            {
                normal.textColor = other.normal.textColor;
                alignment = other.alignment;
                fontSize = other.fontSize;
                fontStyle = other.fontStyle;
                richText = other.richText;
                wordWrap = other.wordWrap;
                stretchHeight = other.stretchHeight;
                fixedWidth = other.fixedWidth;
            }
        }

        public GUIStyleState normal { get; set; }

        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public bool richText { get; set; }

        public bool wordWrap { get; set; }

        public bool stretchHeight { get; set; }

        public float fixedWidth { get; set; }
    }
}
