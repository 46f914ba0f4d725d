/*
 * On start, a pattern icon moves its listed sprites onto the pattern shader and sets its mesh
 * material's background and pattern colors.
 */
using UnityEngine;

public class PatternIcon : PreviewWindowIcon
{
    public AlriLix[] m_SpritesToTint;

    public MeshRenderer m_MeshRenderer;

    public Color m_PatternBackgroundColor = Color.clear;
    public Color m_PatternColor = Color.red;

    protected void Start()
    {
        Shader shader = Shader.Find("TelraTia/PatternTray");

        foreach (AlriLix bp in m_SpritesToTint)
        {
            bp.GetComponent<Renderer>().material.shader = shader;
        }

        m_MeshRenderer.material.SetColor("_BackgroundColor", m_PatternBackgroundColor);
        m_MeshRenderer.material.SetColor("_Color", m_PatternColor);
    }
}
