/*
 * A tray item for a pattern or a tip. When a displayed object is set, Start switches the tinted
 * sprites to a tray shader. SetColorPattern writes the foreground and background colours into the
 * displayed mesh's material, looking up the renderer on first use.
 */
using UnityEngine;

public class PatternScrollDataItem : DraggableScrollDataItem
{
    public enum ePatternType
    {
        PATTERN,
        TIP,
    }

    public AlriLix[] m_SpritesToTint;

    public MeshRenderer m_MeshRenderer;

    public ePatternType m_PatternType;

    protected void Start()
    {
        //Replace the shader to match alrilix
        if (m_ToBeDisplayed != null)
        {
            // Shader.Find returns null if the shader is not included in the build.
            Shader shader = Shader.Find("TelraTia/PatternTray");

            foreach (AlriLix item in m_SpritesToTint)
            {
                // Reading material creates a per-renderer copy, so only this item's sprites
                // change.
                item.GetComponent<Renderer>().material.shader = shader;
            }
        }
    }

    public void SetColorPattern(Color color, Color backgroundColor)
    {
        Color panelColor = color;

        if (m_MeshRenderer == null)
        {
            // Lazily takes the first MeshRenderer under m_ToBeDisplayed, which must therefore be
            // assigned.
            m_MeshRenderer = m_ToBeDisplayed.GetComponentInChildren<MeshRenderer>();
        }

        if (m_MeshRenderer != null && m_MeshRenderer.material != null)
        {
            m_MeshRenderer.material.SetColor("_BackgroundColor", backgroundColor);
            m_MeshRenderer.material.SetColor("_Color", panelColor);
        }
    }
}
