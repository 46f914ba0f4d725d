/*
 * Sets the tiling and offset of one texture on this object's material so the image is scaled by
 * the object's local size against the image size and stays centred. Nothing runs until ApplyTiling
 * is called.
 */
using UnityEngine;

// simple script that "tiles" the object if we capture a hight resolution image

public class CameraCaptureMask : MonoBehaviour
{

    /// <summary>
    /// Must be non-zero, as it divides the local x scale.
    /// </summary>
    public float m_ImageWidth; // the image width we associate
    public float m_ImageHeight; // the image height we associate

    public string m_TexturePropertyName = "_MainTex"; // the texture we use

    public void ApplyTiling()
    {
        // check first property is set... so we dont try to grab it
        if (string.IsNullOrEmpty(this.m_TexturePropertyName) == false)
        {
            Vector2 newTiling = Vector2.one;

            newTiling.y = transform.localScale.y / m_ImageHeight;
            newTiling.x = transform.localScale.x / m_ImageWidth;

            Vector2 newOffsets = (Vector2) Vector3.zero;
            // Keeps the UV centre fixed, e.g. tiling 2 gives offset -0.5, so 0.5 maps to 0.5*2-0.5
            // = 0.5.
            newOffsets.y = (newTiling.y - 1.0f) / -2.0f;
            newOffsets.x = (newTiling.x - 1.0f) / -2.0f;

            Renderer renderer = GetComponent<Renderer>();

            // Reading renderer.material gives this object its own material instance, so other
            // objects sharing the material stay unchanged.
            Material material = renderer.material;
            if (material != null)
            {
                material.SetTextureScale(m_TexturePropertyName, newTiling);
                material.SetTextureOffset(m_TexturePropertyName, newOffsets);
            }
        }
    }
}
