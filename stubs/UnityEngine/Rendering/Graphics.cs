// Stand-in for UnityEngine.Graphics (Unity engine, not available here): no renderer; a Blit without material
// copies (and scales) the source pixels into the destination buffer.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source != null && dest != null && dest.m_Width > 0 && dest.m_Height > 0)
            {
                for (int y = 0; y < dest.m_Height; y++)
                {
                    for (int x = 0; x < dest.m_Width; x++)
                    {
                        Color32 pixel;
                        if (source.m_Width == dest.m_Width && source.m_Height == dest.m_Height)
                        {
                            pixel = source.m_Pixels[y * source.m_Width + x];
                        }
                        else
                        {
                            pixel = Texture.ToColor32(source.SampleBilinear((x + 0.5f) / dest.m_Width, (y + 0.5f) / dest.m_Height));
                        }
                        dest.m_Pixels[y * dest.m_Width + x] = pixel;
                    }
                }
            }
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            // This stub ignores source, mat and pass and leaves dest's pixels unchanged; Unity
            // draws source through the material into dest.
            RenderTexture.active = dest;
        }
    }
}
