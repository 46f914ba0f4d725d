/*
 * Camera image effect that draws the rendered image through a material built from the
 * value-contrast shader, which it finds by name. The material is created on enable and destroyed
 * on disable; while no material exists, the image is copied through unchanged.
 */
using UnityEngine;

namespace TelraTia.Cameras.DebugTools.GrayscaleContrast
{
	[RequireComponent(typeof(Camera))]
	public class GrayscaleContrastEffect : MonoBehaviour
	{
        #region Fields

        private const string VALUE_CONTRAST_SHADER = "TelraTia/Value Contrast";

        private Shader m_Shader;
        private Material m_Material;

        #endregion

        #region Functions

        private void OnEnable()
        {
            CreateMaterial();
        }

        private void OnDisable()
        {
            if (m_Material != null)
            {
                Destroy(m_Material);
            }
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (m_Material != null)
            {
                // Uses pass 0 of the material's shader.
                Graphics.Blit(source, destination, m_Material, 0);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }


        private void CreateMaterial()
        {
            if(m_Shader == null)
            {
                // The shader is kept after the first successful lookup, so re-enabling only builds
                // a new material.
                m_Shader = Shader.Find(VALUE_CONTRAST_SHADER);
            }

            if(m_Shader != null)
            {
                m_Material = new Material(m_Shader);
            }

            // If the shader is not found, this error is logged and OnRenderImage falls back to a
            // plain copy.
            if (m_Material == null)
            {
                Debug.LogError("Could not create value-contrast material.");
            }
        }
        #endregion
    }
}
