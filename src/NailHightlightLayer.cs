using UnityEngine;

/// <summary>
/// Nail's highlight layer: the shine drawn over the decorations, cut by the shape mask.
/// </summary>
public class NailHightlightLayer : BaseNailLayer
{
	public Renderer m_HighlightRenderer = null;

	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public override void OnShapeSet(Texture2D shapeMask)
	{
		base.OnShapeSet(shapeMask);
		SetMaskTexture(m_HighlightRenderer, shapeMask);
	}
}
