/*
 * Holds colour and glitter brush textures and scales; OnDestroy runs the base cleanup, then drops
 * the colour texture reference.
 */
using UnityEngine;

public class BrushSizeButton : UIButton
{
    public Texture2D m_ColorBrushTexture;
    public Texture2D m_GlitterBrushTexture;
    public float m_ColorBrushScale = 1f;
    public float m_GlitterBrushScale = 0.2f;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_ColorBrushTexture = null;
    }
}
