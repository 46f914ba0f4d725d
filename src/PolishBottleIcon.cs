/*
 * On start, a polish bottle icon reads its item ID. A "Glitter" part turns on the glitter layer
 * and is cut off, the remaining ID selects a color palette, and those colors tint every listed
 * sprite through the coloring shader.
 */
using UnityEngine;

public class PolishBottleIcon : PreviewWindowIcon
{
    public GameObject m_GlitterLayer;
    public AlriLix[] m_SpritesToTint;

    [HideInInspector]
    public Color m_MainColor = Color.white;
    [HideInInspector]
    public Color m_ShaderHighlightColor = Color.white;
    [HideInInspector]
    public Color m_ShaderBaseColor = Color.gray;
    [HideInInspector]
    public Color m_ShaderOutlineColor = Color.black;

    protected void Start()
    {
        string itemID = m_ItemID;

        if(m_ItemID.Contains("Glitter"))
        {
            m_GlitterLayer.SetActive(true);
            // Everything from the first "Glitter" onward is dropped, so "RedGlitter" gives "Red".
            itemID = m_ItemID.Substring(0, m_ItemID.IndexOf("Glitter"));
        }
        else
        {
            m_GlitterLayer.SetActive(false);
        }

        // An ID without a palette keeps the defaults: white, white, gray and black.
        if (GameConstants.GAME_COLORS.ContainsKey(itemID))
        {
            ColorPalette cp = GameConstants.GAME_COLORS[itemID];
            m_MainColor = cp.m_ColourBase;
            m_ShaderHighlightColor = cp.m_ColourHighlight;
            m_ShaderBaseColor = cp.m_ColourBase;
            m_ShaderOutlineColor = cp.m_ColourOutline;
        }

        Shader shader = Shader.Find("TelraTia/Colouring");

        foreach (AlriLix bp in m_SpritesToTint)
        {
            bp.GetComponent<Renderer>().material.shader = shader;
            bp.GetComponent<Renderer>().material.SetColor("_HighlightColor", m_ShaderHighlightColor);
            bp.GetComponent<Renderer>().material.SetColor("_BaseColor", m_ShaderBaseColor);
            bp.GetComponent<Renderer>().material.SetColor("_OutlineColor", m_ShaderOutlineColor);
        }
    }
}
