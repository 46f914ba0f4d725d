// Stand-in for UnityEngine.GL (Unity engine, not available here): immediate-mode drawing needs a renderer, so
// every call does nothing.
namespace UnityEngine
{
    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadPixelMatrix()
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void TexCoord2(float x, float y)
        {
        }

        public static void Vertex(Vector3 v)
        {
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
        }
    }
}
