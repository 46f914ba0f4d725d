// Stand-in for UnityEngine.Texture2D (Unity engine, not available here): real RGBA pixels kept on the CPU,
// stored as the texture format would keep them (no alpha for RGB24/RGB565, alpha only for Alpha8).
using System;

namespace UnityEngine
{
    /// <summary>
    /// The mipChain flag is ignored and no mipmaps are kept, so a texture here has only its top
    /// level, unlike Unity when mipChain is true.
    /// </summary>
    public class Texture2D : Texture
    {
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Allocate(width, height);
            if (!HasAlpha(textureFormat))
            {
                Fill(new Color32(0, 0, 0, 255));
            }
            else if (textureFormat == TextureFormat.Alpha8)
            {
                Fill(new Color32(255, 255, 255, 0));
            }
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public Color GetPixel(int x, int y)
        {
            return ToColor(ReadWrapped(x, y));
        }

        public Color GetPixelBilinear(float u, float v)
        {
            return SampleBilinear(u, v);
        }

        public Color[] GetPixels()
        {
            return ReadBlock(0, 0, m_Width, m_Height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return ReadBlock(x, y, blockWidth, blockHeight);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = Store(ToColor32(color));
            }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null)
            {
                return;
            }
            int count = Math.Min(colors.Length, m_Pixels.Length);
            for (int i = 0; i < count; i++)
            {
                m_Pixels[i] = Store(ToColor32(colors[i]));
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null)
            {
                return;
            }
            int count = Math.Min(colors.Length, m_Pixels.Length);
            for (int i = 0; i < count; i++)
            {
                m_Pixels[i] = Store(colors[i]);
            }
        }

        /// <summary>
        /// Every Apply overload does nothing here, since pixels never leave the CPU; in Unity it
        /// uploads the changed pixels to the GPU, and rendering shows them only after that.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture active = RenderTexture.active;
            // With no active render texture this returns without copying, while Unity then reads
            // from the screen.
            if (active == null)
            {
                return;
            }
            int sourceX = (int)source.x;
            int sourceY = (int)source.y;
            int sourceWidth = (int)source.width;
            int sourceHeight = (int)source.height;
            for (int row = 0; row < sourceHeight; row++)
            {
                int fromY = sourceY + row;
                int toY = destY + row;
                // Rows and columns that fall outside either texture are skipped silently, while
                // Unity reports an error for a read rectangle outside the source.
                if (fromY < 0 || fromY >= active.m_Height || toY < 0 || toY >= m_Height)
                {
                    continue;
                }
                for (int column = 0; column < sourceWidth; column++)
                {
                    int fromX = sourceX + column;
                    int toX = destX + column;
                    if (fromX < 0 || fromX >= active.m_Width || toX < 0 || toX >= m_Width)
                    {
                        continue;
                    }
                    m_Pixels[toY * m_Width + toX] = Store(active.m_Pixels[fromY * active.m_Width + fromX]);
                }
            }
        }

        // Replaces size, format and pixels with a decoded image (rows given top first, as files hold them).
        internal void LoadDecoded(int newWidth, int newHeight, byte[] rgba, TextureFormat newFormat)
        {
            m_Format = newFormat;
            Allocate(newWidth, newHeight);
            for (int y = 0; y < newHeight; y++)
            {
                int sourceRow = (newHeight - 1 - y) * newWidth * 4;
                for (int x = 0; x < newWidth; x++)
                {
                    int i = sourceRow + x * 4;
                    m_Pixels[y * newWidth + x] = Store(new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]));
                }
            }
        }

        // The pixels as file rows (top first), with 3 or 4 bytes a pixel.
        internal byte[] ToFileRows(bool withAlpha)
        {
            int components = withAlpha ? 4 : 3;
            byte[] data = new byte[m_Width * m_Height * components];
            for (int y = 0; y < m_Height; y++)
            {
                int targetRow = (m_Height - 1 - y) * m_Width * components;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    int i = targetRow + x * components;
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    if (withAlpha)
                    {
                        data[i + 3] = c.a;
                    }
                }
            }
            return data;
        }

        internal static bool HasAlpha(TextureFormat textureFormat)
        {
            return textureFormat != TextureFormat.RGB24 && textureFormat != TextureFormat.RGB565;
        }

        private void Fill(Color32 color)
        {
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = color;
            }
        }

        private Color32 Store(Color32 c)
        {
            switch (m_Format)
            {
                case TextureFormat.RGB24:
                    return new Color32(c.r, c.g, c.b, 255);
                case TextureFormat.RGB565:
                    return new Color32(Quantize(c.r, 31), Quantize(c.g, 63), Quantize(c.b, 31), 255);
                case TextureFormat.Alpha8:
                    return new Color32(255, 255, 255, c.a);
                default:
                    return c;
            }
        }

        private static byte Quantize(byte value, int levels)
        {
            int step = (int)Math.Round(value * levels / 255.0);
            return (byte)Math.Round(step * 255.0 / levels);
        }
    }
}
