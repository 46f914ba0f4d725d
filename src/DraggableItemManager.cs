/*
 * Turns touch events on an item into sticker actions. A tap adds a sticker if the stage has room.
 * A drop adds the dragged item unless it lands in the deletion area or the stage is full;
 * otherwise OnSceneFull runs. Drags are forwarded every frame, and a flag makes BeginStickerDrag
 * fire only once per gesture.
 */
using UnityEngine;

public class DraggableItemManager : ItemManager
{
	// Member fields
	////////////////////////////////////////////////////////////////////////////////

	protected bool m_IsItemDragged = false;

	// item events
	////////////////////////////////////////////////////////////////////////////////

	protected override void OnItemTouchTap(ItemContainer itemContainer)
	{
		if (StickerOnStageManager.Instance.CanAddStickers())
		{
			StickerOnStageManager.Instance.AddStickerFromTap(itemContainer.m_ItemId);
		}
		else
		{
			OnSceneFull();
		}

		StickerGameManager.Instance.EndStickerTap(itemContainer.gameObject, itemContainer.CurrentTouchedPosition);

		// Resetting the flag lets the next drag gesture call BeginStickerDrag again.
		m_IsItemDragged = false;
	}

	protected override void OnItemTouchDrop(ItemContainer itemContainer)
	{
		if (!StickerGameManager.Instance.IsInDeletionArea(itemContainer.CurrentTouchedPosition) && StickerOnStageManager.Instance.CanAddStickers())
		{
			StickerOnStageManager.Instance.AddStickerDragged(itemContainer);
		}
		else
		{
			// This branch also runs for drops inside the deletion area, not only when the stage is
			// full.
			OnSceneFull();
		}

		StickerGameManager.Instance.EndStickerDrag(itemContainer.gameObject, itemContainer.CurrentTouchedPosition);
		
		m_IsItemDragged = false;
	}

	protected override void OnItemTouchDrag(ItemContainer itemContainer)
	{
		// True only on the first drag event after a tap or drop.
		if (!m_IsItemDragged)
		{
			m_IsItemDragged = true;
			StickerGameManager.Instance.BeginStickerDrag();
		}

		StickerGameManager.Instance.StickerDrag(itemContainer.gameObject, itemContainer.CurrentTouchedPosition);
	}

	protected virtual void OnSceneFull()
	{
	}
}
