using UnityEngine;
using TelraTia.Drawing;


/// <summary>
/// Nail's Glitter layer
/// </summary>
public class NailsGlitterLayer : NailCanvasLayer
{
	/// <summary>
	/// The glitter mask texture name prefix.
	/// </summary>
	private const string GLITTER_MASK_PREFIX = "GLITTER_MASK_";
	
	public TouchableCanvas m_GlitterMaskCanvas = null;
	public Renderer m_GlitterMaskRenderer = null;


	protected void Awake()
	{
		m_TextureSaveKey = "GLITTER_TEXTURE";
	}

	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public override void OnShapeSet(Texture2D shapeMask)
	{
		base.OnShapeSet(shapeMask);
		if(m_GlitterMaskCanvas != null)
		{
			SetMaskTexture(m_GlitterMaskCanvas.m_Renderer, shapeMask);
		}
		else if(m_GlitterMaskRenderer != null)
		{
			SetMaskTexture(m_GlitterMaskRenderer, shapeMask);
		}
	}

	/// <summary>
	/// Resets the layer.
	/// </summary>
	public override void ResetLayer(bool notify = true)
	{
		base.ResetLayer(notify);
		SetEmptyCanvas(m_GlitterMaskCanvas);
	}
}
