/*
 * Asset that turns a Gradient into a width-by-height Texture2D ramp. Reading Texture samples the
 * gradient into one row, repeats that row for every texture row, uploads the pixels and returns a
 * texture cached on the asset. The cached texture is recreated only when it is missing or its size
 * no longer matches the serialized width and height, but its pixels are rewritten on every read.
 */
using UnityEngine;

namespace TelraTia.Rendering.ColorRamps
{
    [CreateAssetMenu(fileName = "ColorRampResource", menuName = "ScriptableObjects/Rendering/ColorRampResource")]
    public class ColorRampResource : ScriptableObject
    {
        [Header("Color Ramp Resource")]
        [SerializeField]
        Gradient m_Gradient;

        [SerializeField, Range(2,2048)]
        int m_TextureWidth = 256;

        [SerializeField, Range(1, 2048)]
        int m_TextureHeight = 1;

        Texture2D m_Texture;

        public Gradient Gradient
        {
            get
            {
                return m_Gradient;
            }
            set
            {
                m_Gradient = value;
            }
        }

        public int Width
        {
            get
            {
                return m_TextureWidth;
            }
            set
            {
                m_TextureWidth = value;
            }
        }

        public int Height
        {
            get
            {
                return m_TextureHeight;
            }
            set
            {
                m_TextureHeight = value;
            }
        }

        public Texture2D Texture
        {
            get
            {
                return GetTexture();
            }
        }

        /// <summary>
        /// Lays rows out one after another, as SetPixels expects, so row j starts at j *
        /// colors.Length. For example, 3 colours and height 2 give indices 0–2 and 3–5, both
        /// holding the same three colours.
        /// </summary>
        Color[] ExtrudeColors(Color[] colors, int height)
        {
            Color[] allColors = new Color[colors.Length * height];
            for (int i = 0; i < colors.Length; ++i)
            {
                for(int j = 0; j < height; ++j)
                {
                    int widthOffset = j * colors.Length;
                    int index = widthOffset + i;
                    allColors[index] = colors[i];
                }
            }
            return allColors;
        }

        Texture2D GradientToTexture(Gradient gradient, Texture2D texture)
        {
            // Returns null for a missing gradient or texture; GetTexture checks the gradient first
            // and always passes a created texture.
            if(gradient == null || texture == null)
            {
                return null;
            }

            Color[] originalPixels = RasterizeGradient(gradient, texture.width);
            Color[] extrudedPixels = ExtrudeColors(originalPixels, texture.height);
            texture.SetPixels(extrudedPixels);
            texture.Apply();

            return texture;
        }

        Texture2D GetTexture()
        {
            if(m_Gradient == null)
            {
                return null;
            }

            // The texture is recreated on a size change because the pixel array built in
            // GradientToTexture must match its width times height.
            bool shouldCreateNewTexture = (m_Texture == null ||
                                           m_Texture.width != m_TextureWidth ||
                                           m_Texture.height != m_TextureHeight);
            if (shouldCreateNewTexture)
            {
                if (m_Texture != null)
                {
                    // Destroy is used in play mode and DestroyImmediate in edit mode, where Unity
                    // does not allow Destroy.
                    if (Application.isPlaying)
                    {
                        Destroy(m_Texture);
                    }
                    else
                    {
                        DestroyImmediate(m_Texture);
                    }
                }
                m_Texture = new Texture2D(m_TextureWidth, m_TextureHeight);
            }
            return GradientToTexture(m_Gradient, m_Texture); 
        }

        Color[] RasterizeGradient(Gradient gradient, int width)
        {
            Color[] rasterizedColor = new Color[width];

            if (gradient != null)
            {
                // Samples at steps of 1/width. For example, width 4 evaluates t = 0, 0.25, 0.5 and
                // 0.75 into indices 0, 1, 2 and 3.
                float scale = 1f / width;
                for (float t = 0; t < 1; t += scale)
                {
                    Color color = gradient.Evaluate(t);
                    int index = Mathf.RoundToInt(t * width);
                    // The clamp keeps an index that rounds up to width inside the array; any slot
                    // that no sample lands on keeps the default Color.
                    index = Mathf.Clamp(index, 0, width - 1);
                    rasterizedColor[index] = color;
                }
            }
            return rasterizedColor;
        }
    }
}
