using UnityEngine;

/// <summary>
/// The three shades a colouring shader tints an item with: highlight, base and outline.
/// </summary>
public class ColorPalette
{
	public Color m_ColourHighlight;
	public Color m_ColourBase;
	public Color m_ColourOutline;

	/// <summary>
	/// Creates the palette; with isByteScale the components are given from 0 to 255, as they are
	/// in GameConstants, and are brought to Unity's 0 to 1 scale.
	/// </summary>
	public ColorPalette(Color highlight, Color baseColour, Color outline, bool isByteScale)
	{
		m_ColourHighlight = isByteScale ? FromByteScale(highlight) : highlight;
		m_ColourBase = isByteScale ? FromByteScale(baseColour) : baseColour;
		m_ColourOutline = isByteScale ? FromByteScale(outline) : outline;
	}

	private static Color FromByteScale(Color color)
	{
		return new Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f);
	}
}
