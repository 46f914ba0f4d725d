/*
 * Places stickers on a layer of the current nail and keeps the base manager's on-stage list in
 * step with that layer. StickersMode or CharacterMode picks the active layer of the current nail
 * and moves this object to its depth. AddSticker builds a sticker container, masks it to the nail,
 * positions and scales it, then adds it to both the list and the layer. The drag and tap entry
 * points store the source ItemContainer so AddSticker can copy its touch-end sound, and AddSticker
 * clears it afterwards. ChangeToCurrentNailStickers and SaveCurrentStickersToCurrentNail move the
 * list between manager and layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomStickerOnStageManager : StickerOnStageManager
{
    /// <summary>
    /// Filled on first access of Instance by a scene search; if no instance exists, the search
    /// repeats on each access.
    /// </summary>
    private static CustomStickerOnStageManager m_Instance;

    /// <summary>
    /// Layer that receives new stickers and loses removed ones; within this class it is set by
    /// StickersMode or CharacterMode.
    /// </summary>
    private NailStickersLayer m_CurrentLayer;
    private GameEnums.eNailViewActivity m_NailViewActivity;
    /// <summary>
    /// Source item for the sticker being added: set by AddStickerDragged or AddStickerFromTap, and
    /// reset to null at the end of AddSticker.
    /// </summary>
    private ItemContainer m_CurrentItemContainer;

    public new static CustomStickerOnStageManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<CustomStickerOnStageManager>();
            }

            return m_Instance;
        }
    }

    public GameEnums.eNailViewActivity NailViewActivity
    {
        get
        {
            return m_NailViewActivity;
        }
    }

    /// <summary>
    /// When true, AddSticker skips the doubling of sticker scale on the stickers view.
    /// </summary>
    public bool IsCreatingOutlines
    {
        get;
        set;
    }

    public void ChangeToCurrentNailStickers()
    {
		DisableAllStickersTouch();

        // Touch is disabled on the previous stickers first. The list is copied, so edits to
        // m_StickersOnStage leave the layer's list untouched until
        // SaveCurrentStickersToCurrentNail.
        m_StickerOnStageFromTapPosition = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_StickerOnTapPosition;
        m_StickersOnStage = new List<GameObject>(m_CurrentLayer.m_StickersOnNail);
    }

    public void SaveCurrentStickersToCurrentNail()
    {
        // Hands the same list instance to the layer, then reparents each sticker under the layer's
        // transform.
        m_CurrentLayer.m_StickersOnNail = m_StickersOnStage;
        for (int i = 0; i < m_StickersOnStage.Count; ++i)
        {
            m_StickersOnStage[i].transform.parent = m_CurrentLayer.transform;
        }
    }

    public override DroppedItem AddStickerDragged(ItemContainer itemContainer)
    {
        m_CurrentItemContainer = itemContainer;
        return base.AddStickerDragged(m_CurrentItemContainer);
    }

    public DroppedItem AddStickerFromTap(ItemContainer itemContainer)
    {
        m_CurrentItemContainer = itemContainer;
        return base.AddStickerFromTap(itemContainer.m_ItemId);
    }

    public override DroppedItem AddSticker(string stickerId, Vector3 position, Vector3 rotation, Vector3 scale, Dictionary<string, string> parameters = null, bool isLoading = false)
    {
        // With replacement on, a full stage drops its oldest sticker to free a slot before the new
        // one is added.
        if (m_ReplaceOldestWhenFull && m_StickersOnStage.Count >= m_MaxNbSticker)
        {
            RemoveOldestSticker();
        }

        GameObject stickerContainer = null;
        DroppedItem droppedItem = null;

        if (m_StickerOnStageContainerPrefab != null)
        {
            stickerContainer = Instantiate(m_StickerOnStageContainerPrefab);
            droppedItem = stickerContainer.GetComponent<DroppedItem>();
            if (droppedItem == null)
            {
                droppedItem = stickerContainer.AddComponent<DroppedItem>();
            }
        }
        else
        {
            stickerContainer = new GameObject("StickerOnStageContainer");
            droppedItem = stickerContainer.AddComponent<DroppedItem>();
        }

        // The touch-end sound is copied only when the container has a StickerTouchBehaviour and
        // the sticker came through a drag or tap entry point.
        StickerTouchBehaviour stickerTouchBehaviour = stickerContainer.GetComponent<StickerTouchBehaviour>();
        if (stickerTouchBehaviour != null && m_CurrentItemContainer != null)
        {
            stickerTouchBehaviour.m_SFXTouchEnd = m_CurrentItemContainer.m_SFXTouchEnded;
        }

        droppedItem.LoadDropItem(stickerId, parameters);
        // Z is dropped, so the sticker sits at z 0 in world or local space depending on
        // m_UseGlobalCoordinates.
        Vector3 localPosition = new Vector3(position.x, position.y, 0);
        

        stickerContainer.transform.parent = base.transform;
        TransformableController transformableController = stickerContainer.GetComponentInChildren<TransformableController>();
        Nail nail = PersistantObjectManager.Instance.HandController.CurrentNailInstance;
        // Every mask under the sticker, inactive ones included, is clipped to the current nail's
        // sticker-layer mask at alpha 0.2, in either view activity.
        WorldSpaceMask[] worldSpaceMasks = stickerContainer.GetComponentsInChildren<WorldSpaceMask>(true);
        foreach (WorldSpaceMask mask in worldSpaceMasks)
        {
            mask.IsActive = true;
            mask.SetMask(nail.m_NailStickersLayer.MaskAnchor, nail.m_NailStickersLayer.MaskTexture);
            mask.SetAlpha(0.2f);
        }

        // Global mode sets world position and lossy scale, and tells the TransformableController
        // to work in lossy scale.
        if (m_UseGlobalCoordinates)
        {
			stickerContainer.transform.position = localPosition;
			
            stickerContainer.transform.SetLossyScale(scale);
            stickerContainer.transform.eulerAngles = rotation;

			if (transformableController != null)
			{
				transformableController.m_UseLossyScale = true;
			}
        }
        else
        {
			stickerContainer.transform.localPosition = localPosition;

			stickerContainer.transform.localScale = scale;

            Quaternion newRotation = stickerContainer.transform.localRotation;
            newRotation.eulerAngles = rotation;
            stickerContainer.transform.localRotation = newRotation;
        }

        // Canvas scale multiplies only x and y; for example, local scale (1,1,1) with canvas scale
        // (0.5,2,1) becomes (0.5,2,1).
        if (m_StickerCanvasScale != Vector3.one)
        {
            Vector3 newScale = stickerContainer.transform.localScale;
            newScale.x *= m_StickerCanvasScale.x;
            newScale.y *= m_StickerCanvasScale.y;
            stickerContainer.transform.localScale = newScale;
        }

        // If no layer has been chosen yet, one is picked from the current view key.
        if (m_CurrentLayer == null)
        {
            if (FlowManager.Instance.CurrentView.Key.Contains("NAIL_STICKER"))
            {
                StickersMode();
            }
            else if (FlowManager.Instance.CurrentView.Key.Contains("NAIL_CHARACTER"))
            {
                CharacterMode();
            }
        }


        bool shouldUseTransformableController = FlowManager.Instance.CurrentView != null && (FlowManager.Instance.CurrentView.Key.Contains("NAIL_CHARACTER") || FlowManager.Instance.CurrentView.Key.Contains("NAIL_STICKER"));
        // Applies on the stickers view, outside outline creation, on any screen ratio other than
        // iPad 4:3. X and y double and z is set to 1, so (0.5,0.5,0.3) becomes (1,1,1). The
        // controller's scale ratio then takes the new x.
        if (!IsCreatingOutlines && shouldUseTransformableController && GenericFunctions.ScreenRatio() != GameEnums.eScreenRatio.iPad_4_3 && m_NailViewActivity == GameEnums.eNailViewActivity.STICKERS)
        {
            stickerContainer.transform.localScale = new Vector3(stickerContainer.transform.localScale.x * 2, stickerContainer.transform.localScale.y * 2, 1);
            if (transformableController != null)
            {
                transformableController.CurrentScaleRatio = stickerContainer.transform.localScale.x;
            }
        }

        if (transformableController != null)
        {
            transformableController.RegisterObserver(this);
        }

        // New stickers take index 0 of the list before the depth reorder; observers are then
        // notified with the sticker id.
        m_StickersOnStage.Insert(0, stickerContainer);
        m_CurrentLayer.AddSticker(stickerContainer);


        ReorderStickerDepth();
        NotifyObservers(stickerId);

        // Cleared so a later direct AddSticker call does not reuse this item's sound.
        m_CurrentItemContainer = null;

        return droppedItem;
    }

    public override void RemoveSticker(GameObject stickerContainer)
    {
        // The sticker leaves the layer's list before the base manager removes it from the stage.
        m_CurrentLayer.m_StickersOnNail.Remove(stickerContainer);
        base.RemoveSticker(stickerContainer);
    }

    public void StickersMode()
    {
        m_NailViewActivity = GameEnums.eNailViewActivity.STICKERS;
        if (PersistantObjectManager.Instance.HandController != null && PersistantObjectManager.Instance.HandController.CurrentNailInstance != null )
        {
            m_CurrentLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer;
            // Keeps x and y but takes the layer's z, so stickers placed in local space share the
            // layer's depth.
            transform.position = new Vector3(transform.position.x, transform.position.y, m_CurrentLayer.transform.position.z);
        }

    }

    public void CharacterMode()
    {
        // Works like StickersMode but targets the character layer; the activity changes even when
        // there is no current nail.
        m_NailViewActivity = GameEnums.eNailViewActivity.CHARACTER;
        if (PersistantObjectManager.Instance.HandController != null && PersistantObjectManager.Instance.HandController.CurrentNailInstance != null )
        {
            m_CurrentLayer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer;
            transform.position = new Vector3(transform.position.x, transform.position.y, m_CurrentLayer.transform.position.z);
        }
    }
}
