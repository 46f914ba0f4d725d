using UnityEngine;

/// <summary>
/// Adjusts the Material texture tiling based on the current size of the renderer's bounds
/// The tiling will be adjusted by the longest size in order to make the texture a square (1x1)
/// </summary>
[RequireComponent(typeof(Renderer))]
public class RendererRatioToUV: MonoBehaviour
{
	public bool m_UseScaleInsteadOfBounds;
	
	public string m_TexturePropertyName = "_MainTex";

	protected void Awake()
	{
		ApplyTiling();
	}

	/// <summary>
	/// Call this method externally once the transform size has been updated, since this helper does not auto-checks if the size has been updated in Update()
	/// </summary>
	public void ApplyTiling()
	{
		if(false == string.IsNullOrEmpty(m_TexturePropertyName))
		{
			Vector2 textureScale = Vector2.one;
			Renderer renderer = GetComponent<Renderer>();

			if(false == m_UseScaleInsteadOfBounds)
			{
				if(renderer.bounds.size.x > renderer.bounds.size.y)
				{
					textureScale.y = (renderer.bounds.size.y / renderer.bounds.size.x);
				}
				else
				{
					textureScale.x = (renderer.bounds.size.x / renderer.bounds.size.y);
				}
			}
			else
			{
				if(transform.lossyScale.x > transform.lossyScale.y)
				{
					textureScale.y = (transform.lossyScale.y / transform.lossyScale.x);
				}
				else
				{
					textureScale.x = (transform.lossyScale.x / transform.lossyScale.y);
				}
			}

			if(renderer.material != null)
			{
				renderer.material.SetTextureScale(m_TexturePropertyName, textureScale);	
			}
		}
	}
}
