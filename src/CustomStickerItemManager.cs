/*
 * Handles a sticker item's tap, drag and drop on the nail stage. When an unlocked sticker is
 * tapped, or dropped inside the current nail's shape and outside the deletion area, it is added to
 * the stage if there is room; otherwise a full-nail voice line plays. The first drag event of a
 * gesture starts the sticker drag and masks the dragged preview to the current nail's sticker
 * layer. Tap and drop end the gesture, clear the drag flag and send progress feedback to
 * observers. Those observers include the preview window, which Awake registers and OnDestroy
 * removes.
 */
using TelraTia.Extensions;
using TelraTia.PackDefinitionModule;
using UnityEngine;

/// <summary>
/// Sticker that has sticker on stage manipulations
/// </summary>
public class CustomStickerItemManager : SubjectItemManager
{
    public const float STICKER_SCALE = 0.5f;

    public AudioClip m_StickerAddSFX;
    public GameEnums.eNailViewActivity m_ActivityType;

    /// <summary>
    /// Set by the first drag event so drag setup runs once per gesture. It is cleared again only on
    /// a tap or drop of an unlocked item.
    /// </summary>
    protected bool m_IsItemDragged;

    protected override void Awake()
    {
        base.Awake();

        if (PersistantObjectManager.Instance.PreviewWindow != null)
        {
            RegisterObserver(PersistantObjectManager.Instance.PreviewWindow);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Checks that the singleton still exists before reading the preview window, since it may
        // already be gone during teardown.
        if (!PersistantObjectManager.IsInstanceNull && PersistantObjectManager.Instance.PreviewWindow != null)
        {
            UnregisterObserver(PersistantObjectManager.Instance.PreviewWindow);
        }
    }

    protected override void OnItemTouchTap(ItemContainer itemContainer)
    {
        base.OnItemTouchTap(itemContainer);
        if (LockableItem.IsItemUnlocked(itemContainer.m_ItemId))
        {
            // Room is checked on StickerOnStageManager, but the sticker is added through
            // CustomStickerOnStageManager.
            if (StickerOnStageManager.Instance.CanAddStickers())
            {
                DroppedItem droppedItem = CustomStickerOnStageManager.Instance.AddStickerFromTap(itemContainer);
                SetMaxScaleTransformableComponent(droppedItem);
            }
            else
            {
                VOController.Instance.PlayRandomVO(VOConstants.DesignFlow_NailView_Stickers_Gems_FullNailAll);
            }

            StickerGameManager.Instance.EndStickerTap(itemContainer.gameObject, itemContainer.CurrentTouchedPosition);
            m_IsItemDragged = false;
            // Observers get the item id and this manager's activity type after every unlocked tap
            // or drop, whether or not a sticker was added.
            NotifyObservers(new ProgressFeedbackIcon.FeedbackData(itemContainer.m_ItemId, m_ActivityType, GameEnums.eNailActivityChange.ITEM_ID));
        }
    }

    protected override void OnItemTouchDrop(ItemContainer itemContainer)
    {
        base.OnItemTouchDrop(itemContainer);
        if (LockableItem.IsItemUnlocked(itemContainer.m_ItemId))
        {
            // A drop only adds a sticker when the item's polygon overlaps the current nail shape
            // and the touch point is not over the deletion area. Otherwise the drag simply ends.
            if (IsInsideNailShape(itemContainer) && !StickerGameManager.Instance.IsInDeletionArea(itemContainer.CurrentTouchedPosition))
            {
                if (StickerOnStageManager.Instance.CanAddStickers())
                {
                    DroppedItem droppedItem = StickerOnStageManager.Instance.AddStickerDragged(itemContainer);
                    SetMaxScaleTransformableComponent(droppedItem);
                }
                else
                {
                    VOController.Instance.PlayRandomVO(VOConstants.DesignFlow_NailView_Stickers_Gems_FullNailAll);
                }
            }

            StickerGameManager.Instance.EndStickerDrag(itemContainer.gameObject, itemContainer.CurrentTouchedPosition);
            m_IsItemDragged = false;
            NotifyObservers(new ProgressFeedbackIcon.FeedbackData(itemContainer.m_ItemId, m_ActivityType, GameEnums.eNailActivityChange.ITEM_ID));
        }
    }

    protected override void OnItemTouchDrag(ItemContainer itemContainer)
    {
        base.OnItemTouchDrag(itemContainer);

        if (!m_IsItemDragged)
        {
            m_IsItemDragged = true;
            StickerGameManager.Instance.BeginStickerDrag();
            
            Nail currentNail = PersistantObjectManager.Instance.HandController.CurrentNailInstance;
            // Masks are searched only under the container's first child, including inactive ones,
            // so the dragged preview shows only where it lies over the nail.
            WorldSpaceMask[] worldSpaceMasks = itemContainer.transform.GetChild(0).GetComponentsInChildren<WorldSpaceMask>(true);
            foreach(WorldSpaceMask item in worldSpaceMasks)
            {
                item.IsActive = true;
                item.SetMask(currentNail.m_NailStickersLayer.MaskAnchor, currentNail.m_NailStickersLayer.MaskTexture);
                item.SetAlpha(0.2f);
            }
        }
    }

    private void SetMaxScaleTransformableComponent(DroppedItem item)
    {
        TransformableController controller = item.GetComponent<TransformableController>();
        if (controller != null)
        {
            // Lets a placed sticker be scaled up to twice its size by the transform gestures.
            // Nothing changes if the dropped item has no such controller.
            controller.m_MaxScaleRatio = 2f;
        }
    }

    private bool IsInsideNailShape(ItemContainer itemContainer)
    {
        PolygonCollider2D polyCollider = itemContainer.GetComponentInChildren<PolygonCollider2D>();
        if (polyCollider != null)
        {
            return polyCollider.IsCollidingWithPolygon(PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_CurrentShapeCollider);
        }

        // An item without a polygon collider is never treated as inside the nail.
        return false;
    }
}
