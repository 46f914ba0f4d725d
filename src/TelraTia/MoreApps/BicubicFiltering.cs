/*
 * Resizes a texture to a target resolution by mixing, half and half, a nearest-pixel sample with a
 * Catmull-Rom bicubic sample built from four bilinear reads. All working values live in static
 * fields, so each call overwrites the previous call's scratch state and allocates a fresh
 * destination texture, which it returns. The source must allow GetPixels32 and GetPixelBilinear.
 */
using UnityEngine;
using TelraTia.MoreApps;

namespace TelraTia.MoreApps
{
	public static class BicubicFiltering
	{
		private static Texture2D destTex = new Texture2D (128, 128, TextureFormat.ARGB32, false);
        private static Vector2 texelCenter = Vector2.zero;
        private static Vector2 CalcOriginalUV = Vector2.zero;
        private static Vector2 Calcf0 = Vector2.zero;
        private static Vector2 Calcf1 = Vector2.zero;
        private static Vector2 textureDimensions = Vector2.zero;
        private static Vector2 invTextureDimensions = Vector2.zero;
        private const float BLEND_VALUE = 0.5f;
        private static Color32[] m_SourceTextureColors;
        private static Color32[] colors;

		public static Texture2D SampleBicubic(Texture2D texture, Vector2 resolution)
		{
            m_SourceTextureColors = texture.GetPixels32();
			destTex = new Texture2D((int)resolution.x, (int)resolution.y, TextureFormat.ARGB32, false);
            colors = destTex.GetPixels32();
            textureDimensions = new Vector2(texture.width, texture.height);
            invTextureDimensions.x =  1.0f / textureDimensions.x;
            invTextureDimensions.y = 1.0f / textureDimensions.y;
            for (int y = 0; y < destTex.height; ++y)
            {
                int yMul = y * destTex.width;
                for (int x = 0; x < destTex.width; ++x)
                {
                    // Output pixels map to UVs from 0 up to, but not including, 1.
                    CalcOriginalUV.x = (x) / (float)destTex.width;
                    CalcOriginalUV.y = (y) / (float)destTex.height;
                    Vector2 normalizedDims = Vector2.Scale(CalcOriginalUV, textureDimensions);
                    // Worked example with a 256-wide source, a 128-wide output and x=10:
                    // u=0.078125, normalizedDims.x=20, texelCenter.x=floor(19.5)+0.5=19.5, and
                    // f.x=0.5.
                    texelCenter.x = Mathf.Floor(normalizedDims.x - 0.5f) + 0.5f;
                    texelCenter.y = Mathf.Floor(normalizedDims.y - 0.5f) + 0.5f;

                    Vector2 f = (normalizedDims - texelCenter);
                    Vector2 f2 = Vector2.Scale(f, f);
                    Vector2 f3 = Vector2.Scale(f, f2);


                    // With f=0.5 the weights come out as w0=-0.0625, w1=0.5625, w2=0.5625 and
                    // w3=-0.0625, so w01=w23=0.5. Because w2 is taken as the remainder, the four
                    // weights always sum to 1.
                    Vector2 w0 = f2 - 0.5f * (f3 + f);
                    Vector2 w1 = 1.5f * f3 - 2.5f * f2 + Vector2.one;
                    Vector2 w3 = 0.5f * (f3 - f2);
                    Vector2 w2 = Vector2.one - w0 - w1 - w3;
                    Vector2 w01 = w0 + w1;
                    Vector2 w23 = w2 + w3;

                    // Each pair of taps is folded into one bilinear read at an offset weighted
                    // between the two texels. In the example, Calcf0=1.125 gives texPos0=19.625
                    // and Calcf1=-0.125 gives texPos3=20.375, and both are then divided by the
                    // source size to become UVs.
                    Calcf0.x = w1.x / (w0 + w1).x;
                    Calcf0.y = w1.y / (w0 + w1).y;

                    Calcf1.x = w3.x / w23.x;
                    Calcf1.y = w3.y / w23.y;


                    Vector2 texPos0 = texelCenter - Vector2.one + Calcf0;
                    Vector2 texPos3 = texelCenter + Vector2.one + Calcf1;

                    texPos0 = Vector2.Scale(texPos0, invTextureDimensions);
                    texPos3 = Vector2.Scale(texPos3, invTextureDimensions);
                    // Picks the nearest source pixel by truncation, e.g. 10/128*256=20. Because x
                    // is below the output width, the index stays inside the source row.
                    int xPerc = (int)(((x)/(float)destTex.width) * texture.width);
                    int yPerc = (int)(((y) / (float)destTex.height) * texture.height);
                    Color  colip = m_SourceTextureColors[yPerc * texture.width + xPerc];
                    // The four weight products factor to (w01.x+w23.x)(w01.y+w23.y)=1, so
                    // linearColor equals the nearest pixel colip.
                    Color32 linearColor = colip * w01.x * w01.y +
                                        colip * w23.x * w01.y +
                                        colip * w01.x * w23.y +
                                        colip * w23.x * w23.y;
                    Color tex00 = texture.GetPixelBilinear(texPos0.x, texPos0.y) * w01.x * w01.y;
                    Color tex10 = texture.GetPixelBilinear(texPos3.x, texPos0.y) * w23.x * w01.y;
                    Color tex01 = texture.GetPixelBilinear(texPos0.x, texPos3.y) * w01.x * w23.y;
                    Color tex11 = texture.GetPixelBilinear(texPos3.x, texPos3.y) * w23.x * w23.y;
                    Color actualColor = tex00 + tex10 + tex01 + tex11;
                    // Mixes the nearest and bicubic colours equally; a BLEND_VALUE of 1 would give
                    // pure bicubic.
                    colors[yMul + x] = Color.Lerp(linearColor, actualColor, BLEND_VALUE);
                }
            }
            destTex.SetPixels32(colors);
            // Uploads the pixels without regenerating mipmaps, since the texture was created with
            // none.
            destTex.Apply(false);
            return destTex;
		}
	}
}
