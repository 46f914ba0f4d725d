/*
 * On a gallery item tap, after base handling, passes a non-null item's high-res photo and index to
 * the full photo view. It logs the tap as Parents or Kids Album from the current view key. On 16:9
 * iPhones it loads the iPhone variant of the full view additively, and the standard one elsewhere.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine;

public class CustomGalleryTray : GalleryTray
{
	public CustomGalleryView m_GalleryView;

	protected override void OnGalleryItemTap(GalleryItemData galleryItemData)
	{
		base.OnGalleryItemTap(galleryItemData);

		if (galleryItemData != null)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("HIGH_RES_PHOTO_KEY", galleryItemData.GetHighResPhoto());
			parameters.Add("ITEM_INDEX_KEY", galleryItemData.ItemIndex);
            Telemetry.Album_PictureTap(FlowManager.Instance.CurrentView.Key.Equals("PARENTS_GALLERY_VIEW") ? "Parents Album" : "Kids Album");

            if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
            {
                FlowManager.Instance.TriggerAction("GO_TO_GALLERY_FULL_VIEW_IPHONE", parameters, null, LoadSceneMode.Additive);
			}
			else
			{
				FlowManager.Instance.TriggerAction("GO_TO_GALLERY_FULL_VIEW", parameters, null, LoadSceneMode.Additive);
			}
		}
	}
}
