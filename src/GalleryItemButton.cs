using UnityEngine;

/// <summary>
/// Button of a gallery thumbnail: tells the GalleryTray which cell item (and so which creation) was tapped.
/// </summary>
public class GalleryItemButton : UIButton
{
	public GalleryScrollDataCellItem m_CellItem;

	protected override void Awake()
	{
		base.Awake();

		if (m_CellItem == null)
		{
			m_CellItem = GetComponentInParent<GalleryScrollDataCellItem>();
		}
	}
}
