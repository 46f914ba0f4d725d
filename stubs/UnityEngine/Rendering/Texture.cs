// Stand-in for UnityEngine.Texture (Unity engine, not available here): a size, a wrap mode and a CPU pixel buffer
// (rows from the bottom, as Unity counts them) shared by Texture2D, RenderTexture and WebCamTexture.
using System;

namespace UnityEngine
{
    /// <summary>
    /// ReadBlock leaves pixels outside the texture as clear black, while Unity's GetPixels reports
    /// an error for a block that leaves the texture.
    /// </summary>
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        internal Color32[] m_Pixels = new Color32[0];

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public TextureWrapMode wrapMode { get; set; }

        public IntPtr GetNativeTexturePtr()
        {
            // Always zero here, as no GPU texture exists; in Unity this is the graphics API's
            // handle for the texture.
            return IntPtr.Zero;
        }

        internal void Allocate(int newWidth, int newHeight)
        {
            m_Width = Math.Max(0, newWidth);
            m_Height = Math.Max(0, newHeight);
            m_Pixels = new Color32[m_Width * m_Height];
        }

        internal Color32 ReadWrapped(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return new Color32(0, 0, 0, 0);
            }
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Min(Math.Max(x, 0), m_Width - 1);
                y = Math.Min(Math.Max(y, 0), m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return m_Pixels[y * m_Width + x];
        }

        internal Color[] ReadBlock(int x, int y, int blockWidth, int blockHeight)
        {
            blockWidth = Math.Max(0, blockWidth);
            blockHeight = Math.Max(0, blockHeight);
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    int px = x + column;
                    int py = y + row;
                    if (px >= 0 && py >= 0 && px < m_Width && py < m_Height)
                    {
                        block[row * blockWidth + column] = ToColor(m_Pixels[py * m_Width + px]);
                    }
                }
            }
            return block;
        }

        internal Color SampleBilinear(float u, float v)
        {
            float fx = u * m_Width - 0.5f;
            float fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color c00 = ToColor(ReadWrapped(x0, y0));
            Color c10 = ToColor(ReadWrapped(x0 + 1, y0));
            Color c01 = ToColor(ReadWrapped(x0, y0 + 1));
            Color c11 = ToColor(ReadWrapped(x0 + 1, y0 + 1));
            return new Color(
                Lerp2(c00.r, c10.r, c01.r, c11.r, tx, ty),
                Lerp2(c00.g, c10.g, c01.g, c11.g, tx, ty),
                Lerp2(c00.b, c10.b, c01.b, c11.b, tx, ty),
                Lerp2(c00.a, c10.a, c01.a, c11.a, tx, ty));
        }

        private static float Lerp2(float a, float b, float c, float d, float tx, float ty)
        {
            float bottom = a + (b - a) * tx;
            float top = c + (d - c) * tx;
            return bottom + (top - bottom) * ty;
        }

        internal static Color ToColor(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        internal static Color32 ToColor32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float value)
        {
            if (float.IsNaN(value))
            {
                return 0;
            }
            return (byte)Math.Round(Math.Min(Math.Max(value, 0f), 1f) * 255f);
        }
    }
}
