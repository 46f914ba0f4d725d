using UnityEngine;

/// <summary>
/// Nail's shape layer: the bare nail drawn through the shape mask, and the container of the
/// "<shapeId>_Collider" polygons that Nail picks its touch outline from.
/// </summary>
public class NailShapesLayer : BaseNailLayer
{
	public GameObject m_CollidersContainer = null;
	public Renderer m_ShapeRenderer = null;

	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public override void OnShapeSet(Texture2D shapeMask)
	{
		base.OnShapeSet(shapeMask);
		SetMaskTexture(m_ShapeRenderer, shapeMask);
	}
}
