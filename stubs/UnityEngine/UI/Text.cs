// Stand-in for UnityEngine.UI.Text (Unity engine, not available here): keeps its string and font settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private FontData m_FontData = FontData.defaultFontData;

        [SerializeField]
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text != newText)
                {
                    m_Text = newText;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return m_FontData.font; }
            set { m_FontData.font = value; SetAllDirty(); }
        }

        /// <summary>
        /// Unity's Text also marks the layout dirty when the font size changes; this stub marks
        /// only the vertices.
        /// </summary>
        public int fontSize
        {
            get { return m_FontData.fontSize; }
            set { m_FontData.fontSize = value; SetVerticesDirty(); }
        }

        public FontStyle fontStyle
        {
            get { return m_FontData.fontStyle; }
            set { m_FontData.fontStyle = value; SetVerticesDirty(); }
        }

        public TextAnchor alignment
        {
            get { return m_FontData.alignment; }
            set { m_FontData.alignment = value; SetVerticesDirty(); }
        }

        /// <summary>
        /// From here on, the setters only store the value, while Unity's Text marks the graphic
        /// dirty, and for most of these its layout too, so it is rebuilt.
        /// </summary>
        public bool alignByGeometry
        {
            get { return m_FontData.alignByGeometry; }
            set { m_FontData.alignByGeometry = value; }
        }

        public bool supportRichText
        {
            get { return m_FontData.richText; }
            set { m_FontData.richText = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_FontData.bestFit; }
            set { m_FontData.bestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return m_FontData.minSize; }
            set { m_FontData.minSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_FontData.maxSize; }
            set { m_FontData.maxSize = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_FontData.horizontalOverflow; }
            set { m_FontData.horizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_FontData.verticalOverflow; }
            set { m_FontData.verticalOverflow = value; }
        }

        public float lineSpacing
        {
            get { return m_FontData.lineSpacing; }
            set { m_FontData.lineSpacing = value; }
        }
    }
}
