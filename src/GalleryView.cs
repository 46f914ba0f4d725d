/*
 * On destroy, releases resources of each non-null gallery entry, keeping the entries.
 */
using UnityEngine;
using UnityEngine.Events;

public class GalleryView : View
{
	override protected void OnDestroy()
	{
		base.OnDestroy();

		GalleryItemManager.Instance.CleanGallery();
	}
}
