using UnityEngine;
using TelraTia.Drawing;

/// <summary>
/// Nail Canvas based layers
/// </summary>
public class NailCanvasLayer : BaseNailLayer
{
	/// <summary>
	/// The m_ canvas.
	/// </summary>
	public NailCanvas m_Canvas = null;


	public Renderer m_PolishRenderer = null;
	protected string m_TextureSaveKey = "CANVAS_TEXTURE";

	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public override void OnShapeSet(Texture2D shapeMask)
	{
		base.OnShapeSet(shapeMask);
		if(m_Canvas != null)
		{
			SetMaskTexture(m_Canvas.m_Renderer, shapeMask);
		}
		else if(m_PolishRenderer != null)
		{
			SetMaskTexture(m_PolishRenderer, shapeMask);
		}
	}


	/// <summary>
	/// Resets the layer.
	/// </summary>
	public override void ResetLayer(bool notify = true)
	{
		base.ResetLayer(true);
		SetEmptyCanvas(m_Canvas);
	}


	/// <summary>
	/// Gets the name of the texture.
	/// </summary>
	/// <returns>The texture name.</returns>
	protected string GetTextureName(GameEnums.eFingerType nailType)
	{
		return nailType.ToString() + "_" + m_TextureSaveKey + ".png";
	}
	
	protected void SetEmptyCanvas(TouchableCanvas canvas)
	{
		if( canvas != null )
		{
			RenderTexture emptyTexture = new RenderTexture(canvas.m_CanvasSize, canvas.m_CanvasSize, 0, RenderTextureFormat.ARGB32);
			emptyTexture.wrapMode = TextureWrapMode.Clamp;
			canvas.CanvasTexture = emptyTexture;

			canvas.Clear();
		}
	}
}
