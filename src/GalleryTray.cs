/*
 * Turns taps on gallery item buttons into calls of m_OnGalleryItemTapAction with the tapped entry.
 * Taps on other buttons, or on ones lacking a cell item or entry, are ignored.
 */
using System;
using UnityEngine;

public class GalleryTray : ItemManager
{
	public Action<GalleryItemData> m_OnGalleryItemTapAction;

	protected override void OnButtonFire(UIButton button)
	{
		if (button is GalleryItemButton)
		{
			GalleryItemButton galleryItemButton = (GalleryItemButton)button;
			if(galleryItemButton.m_CellItem != null && galleryItemButton.m_CellItem.GalleryItem != null)
			{
				OnGalleryItemTap(galleryItemButton.m_CellItem.GalleryItem);
			}
		}
	}

	protected virtual void OnGalleryItemTap(GalleryItemData galleryItem)
	{
		if(m_OnGalleryItemTapAction != null)
		{
			m_OnGalleryItemTapAction(galleryItem);
		}
	}
}
