using UnityEngine;

/// <summary>
/// Class that holds the different Visual Layers of a nail (Polish, Gliiter, etc)
/// </summary>
public class BaseNailLayer : SubjectObserver
{
	/// <summary>
	/// The mask shader property.
	/// </summary>
	public const string MASK_SHADER_PROPERTY = "_SrcTex";

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(!PersistantObjectManager.IsInstanceNull)
		{
			UnregisterObserver(PersistantObjectManager.Instance.PreviewWindow);
		}
	}
	
	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public virtual void OnShapeSet(Texture2D shapeMask)
	{
	}
	
	/// <summary>
	/// Resets the layer.
	/// </summary>
	public virtual void ResetLayer(bool notify = true)
	{
	}

	/// <summary>
	/// Sets the mask texture.
	/// </summary>
	/// <param name="renderer">Renderer.</param>
	/// <param name="texture">Texture.</param>
	protected void SetMaskTexture(Renderer renderer, Texture2D texture)
	{
		if(renderer != null && texture != null)
		{
			renderer.material.SetTexture(MASK_SHADER_PROPERTY, texture);
		}
	}

	protected virtual bool CheckRegisteredObserver()
	{
		if(PersistantObjectManager.Instance.PreviewWindow == null)
		{
			return false;
		}
		
		RegisterObserver(PersistantObjectManager.Instance.PreviewWindow);
		return true;
	}
}
