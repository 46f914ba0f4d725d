// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine, not available here): the body decoded
// into a Texture2D on first use.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null && data.Length > 0)
                {
                    Texture2D decoded = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                    if (decoded.LoadImage(data))
                    {
                        m_Texture = decoded;
                    }
                }
                return m_Texture;
            }
        }
    }
}
