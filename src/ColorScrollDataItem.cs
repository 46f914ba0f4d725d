/*
 * Looks up this item's palette entry in GameConstants.GAME_COLORS and copies its colours into the
 * main and shader colour fields. If the item has something to display, it puts every sprite in
 * m_SpritesToTint on a colouring shader that uses those colours. Glitter variants use the palette
 * entry of their base colour.
 */
using UnityEngine;

public class ColorScrollDataItem : DraggableScrollDataItem
{
	public enum eNailPolishType
	{
		MATTE = 0,
		GLITTER
	}
	public eNailPolishType m_NailPolishType = eNailPolishType.MATTE;
	public AlriLix[] m_SpritesToTint = null;
	public AlriLix m_BottleCap = null;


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
		string colorString = m_ItemId;
		if(m_ItemId.Contains("Glitter"))
		{
			// Cuts the id at the first "Glitter", so "RedGlitter" looks up "Red". An id missing
			// from the palette keeps the defaults of white, white, gray and black.
			colorString = m_ItemId.Substring(0, m_ItemId.IndexOf("Glitter"));
		}

		if(GameConstants.GAME_COLORS.ContainsKey(colorString))
		{
			var thColor = GameConstants.GAME_COLORS[colorString];
			m_MainColor = thColor.m_ColourBase;

			m_ShaderHighlightColor = thColor.m_ColourHighlight;
			m_ShaderBaseColor = thColor.m_ColourBase;
			m_ShaderOutlineColor = thColor.m_ColourOutline;
		}

		// Every entry in m_SpritesToTint must have a Renderer. Reading renderer.material gives
		// each sprite its own material instance, so tinting one sprite leaves the others alone.
		if(m_ToBeDisplayed != null)
		{
			Shader colorsShader = Shader.Find("TelraTia/Colouring");

			foreach(AlriLix spriteToTint in m_SpritesToTint)
			{
				spriteToTint.GetComponent<Renderer>().material.shader = colorsShader;
				spriteToTint.GetComponent<Renderer>().material.SetColor("_HighlightColor", m_ShaderHighlightColor);
				spriteToTint.GetComponent<Renderer>().material.SetColor("_BaseColor", m_ShaderBaseColor);
				spriteToTint.GetComponent<Renderer>().material.SetColor("_OutlineColor", m_ShaderOutlineColor);
			}
		}
	}
}
