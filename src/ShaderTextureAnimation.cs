/*
 * A flipbook that cycles a list of textures into a named material property at a fixed frame rate,
 * and stops advancing while PauseManager reports a pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderTextureAnimation : MonoBehaviour
{
    public int m_FramePerSecond = 10;
    public List<Texture2D> m_Textures;
    public MeshRenderer m_Renderer;
    public string m_TextureName;

    private int m_TextureIndex;
    private float m_Accumulator;
    private float m_MaxCount;

    public void Start()
    {
        // Frame duration in seconds; for example, 10 fps gives 0.1. A rate of 0 gives infinity,
        // and the frame then never advances.
        m_MaxCount = 1f / m_FramePerSecond;

        if (m_Textures.Count > 0)
        {
            m_Renderer.material.SetTexture(m_TextureName, m_Textures[m_TextureIndex]);
        }
    }

    public void Update()
    {
        if(PauseManager.Instance.IsPaused || m_Textures.Count == 0)
        {
            return;
        }

        m_Accumulator += Time.deltaTime;
        if (m_Accumulator >= m_MaxCount)
        {
            // Shows the current frame, then advances the index, wrapping to 0 after the last
            // texture.
            m_Renderer.material.SetTexture(m_TextureName, m_Textures[m_TextureIndex++]);
            if (m_TextureIndex >= m_Textures.Count)
            {
                m_TextureIndex = 0;
            }
            // Subtracting the duration, rather than zeroing the accumulator, keeps the leftover
            // time. At most one frame advances per Update.
            m_Accumulator -= m_MaxCount;
        }
    }
}
