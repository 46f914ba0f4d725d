/*
 * Shows one gallery entry's thumbnail on a renderer and keeps the entry so a tap on its button can
 * find it.
 */
using UnityEngine;

public class GalleryScrollDataCellItem : MonoBehaviour
{
	public Renderer m_ThumbnailAsset;
	public UIButton m_Button;

	protected GalleryItemData m_GalleryItem;

	private Material m_ThumbnailMaterial;

	public GalleryItemData GalleryItem { get { return m_GalleryItem; } }

	public virtual void SetGalleryItem(GalleryItemData galleryItem)
	{
		m_GalleryItem = galleryItem;
		if (m_GalleryItem != null && m_ThumbnailAsset != null && m_ThumbnailAsset.material != null)
		{
			m_GalleryItem.LoadThumbnail(false);
			// Reading Renderer.material gives this renderer its own material copy, which OnDestroy
			// destroys.
			m_ThumbnailMaterial = m_ThumbnailAsset.material;
			m_ThumbnailMaterial.mainTexture = m_GalleryItem.Thumbnail;
		}
	}

	private void OnDestroy()
	{
		if (m_ThumbnailMaterial != null)
		{
			Destroy(m_ThumbnailMaterial);
		}
	}
}
