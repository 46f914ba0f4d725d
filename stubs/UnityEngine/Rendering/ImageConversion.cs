// Stand-in for UnityEngine.ImageConversion (Unity engine, not available here): PNG/JPG decoding through
// StbImageSharp and encoding through StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null || data == null || data.Length == 0)
            {
                return false;
            }
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                bool alpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
                // markNonReadable is ignored here, so tex stays readable; in Unity, true makes the
                // texture non-readable after loading.
                tex.LoadDecoded(image.Width, image.Height, image.Data, alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24);
                return true;
            }
            catch (Exception)
            {
                // Bad data leaves tex unchanged in this stub, whereas Unity turns the texture into
                // a small red question-mark image.
                return false;
            }
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex == null || tex.width == 0 || tex.height == 0)
            {
                return new byte[0];
            }
            bool alpha = Texture2D.HasAlpha(tex.format);
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(tex.ToFileRows(alpha), tex.width, tex.height,
                    alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            return EncodeToJPG(tex, 75);
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            if (tex == null || tex.width == 0 || tex.height == 0)
            {
                return new byte[0];
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(tex.ToFileRows(false), tex.width, tex.height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Math.Min(Math.Max(quality, 1), 100));
                return stream.ToArray();
            }
        }
    }
}
