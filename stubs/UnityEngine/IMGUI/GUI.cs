// Stand-in for UnityEngine.GUI (Unity engine, not available here): immediate-mode drawing does nothing.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;

        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null)
                {
                    // A blank skin of default styles, not Unity's built-in skin.
                    s_Skin = new GUISkin();
                }
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static Color contentColor { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DragWindow(Rect position)
        {
        }
    }
}
