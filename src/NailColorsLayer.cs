using UnityEngine;

/// <summary>
/// Nail colors layer.
/// </summary>
public class NailColorsLayer : NailCanvasLayer
{
	protected void Awake()
	{
		m_TextureSaveKey = "COLOR_TEXTURE";
	}
}
