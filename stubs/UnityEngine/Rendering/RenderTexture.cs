// Stand-in for UnityEngine.RenderTexture (Unity engine, not available here): a pixel buffer of its size that
// ReadPixels and Graphics.Blit read and write; nothing renders into it.
namespace UnityEngine
{
    /// <summary>
    /// Create always returns true, DiscardContents does nothing, and ReleaseTemporary only marks
    /// the texture released, with no pool of temporaries as in Unity.
    /// </summary>
    public class RenderTexture : Texture
    {
        private bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            Allocate(width, height);
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            RenderTexture texture = new RenderTexture(width, height, depthBuffer, format);
            texture.m_Created = true;
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                temp.Release();
            }
        }

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public void Release()
        {
            m_Created = false;
        }

        public bool IsCreated()
        {
            return m_Created;
        }

        public void DiscardContents()
        {
        }
    }
}
