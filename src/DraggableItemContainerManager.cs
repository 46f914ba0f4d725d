/*
 * Clones a dragged item object so that a copy stays in the scroll list while the original is
 * moved. Clone instantiates the copy under this manager and copies the item's settings. It shifts
 * the original along z, lets the scroll controller swap the two references, and records the
 * original in a shared list. IsManaged reads that list. DestroyDraggableItemContainer and
 * OnDestroy empty it by destroying its objects. ScrollController must be set before Clone, or the
 * list swap and the multi-touch setting are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DraggableItemContainerManager : MonoBehaviour
{
    /// <summary>
    /// Subtracted from the original's local z after cloning, so the original and the copy never
    /// share a depth.
    /// </summary>
    protected const float DRAGGABLE_ITEM_CONTAINER_ZOFFSET = 0.01f;

    protected ScrollItemController m_ScrollController;

    /// <summary>
    /// Cloned originals, each held once because Clone checks Contains before adding.
    /// </summary>
    protected List<GameObject> m_CurrentDraggableItemContainers = new List<GameObject>();

    public ScrollItemController ScrollController
    {
        get
        {
            return m_ScrollController;
        }
        set
        {
            m_ScrollController = value;
        }
    }



    protected virtual void OnDestroy()
    {
        // Destroys every tracked original before dropping the controller reference.
        DestroyDraggableItemContainer();
        m_ScrollController = null;
    }

    public virtual GameObject Clone(GameObject objToClone)
    {
        GameObject result = null;
        if (objToClone != null)
        {
            result = Instantiate(objToClone);
            if (result != null)
            {
                result.name = objToClone.name;
                result.transform.parent = transform;
                ItemContainer itemContainer = objToClone.GetComponent<ItemContainer>();
                // Settings are carried over only when the original has a ScrollDataItem; otherwise
                // the copy keeps its defaults.
                if (itemContainer.ScrollDataItem != null)
                {
                    ItemContainer itemContainerClone = result.GetComponent<ItemContainer>();
                    // The data item now points at the copy's Item, so the list entry shows the
                    // copy.
                    itemContainer.ScrollDataItem.m_ToBeDisplayed = itemContainerClone.Item;
                    itemContainerClone.DetectButtons = itemContainer.DetectButtons;

                    itemContainerClone.ScrollController = itemContainer.ScrollController;

                    if (m_ScrollController is DraggableScrollItemController)
                    {
                        itemContainerClone.HandleMultipleTouch = (m_ScrollController as DraggableScrollItemController).HandleMultipleTouch;
                    }
                    if (itemContainerClone is DraggableItemContainer && itemContainer is DraggableItemContainer)
                    {
                        (itemContainerClone as DraggableItemContainer).ItemContainersManager = (itemContainer as DraggableItemContainer).ItemContainersManager;
                    }
                }
                result.transform.localPosition = objToClone.transform.localPosition;
                result.transform.localScale = objToClone.transform.localScale;

                // For example, a local z of 0 becomes -0.01, while x and y are unchanged.
                objToClone.transform.localPosition = new Vector3(objToClone.transform.localPosition.x, objToClone.transform.localPosition.y, objToClone.transform.localPosition.z - DRAGGABLE_ITEM_CONTAINER_ZOFFSET);

                // The hook runs after the copy is configured and before the controller swap; the
                // original is passed as old.
                OnClone(itemContainer, result.GetComponent<ItemContainer>());

                if (m_ScrollController != null)
                {
                    // Both arguments are passed by ref, so the controller may replace either
                    // reference; this is why objToClone is checked for null again below.
                    m_ScrollController.UpdateItemContainersList(ref result, ref objToClone);
                }

                if (objToClone != null && !m_CurrentDraggableItemContainers.Contains(objToClone))
                {
                    m_CurrentDraggableItemContainers.Add(objToClone);
                }
            }
        }

        return result;
    }

    public bool IsManaged(GameObject draggableItemContainer)
    {
        if (draggableItemContainer == null)
        {
            return false;
        }
        else
        {
            return m_CurrentDraggableItemContainers.Contains(draggableItemContainer);
        }
    }

    /// <summary>
    /// A null argument destroys every tracked object, while a non-null object is destroyed only if
    /// it is tracked.
    /// </summary>
    public void DestroyDraggableItemContainer(GameObject draggableItemContainer = null)
    {
        if (draggableItemContainer == null)
        {
            for (int i = 0; i < m_CurrentDraggableItemContainers.Count; i++)
            {
                Destroy(m_CurrentDraggableItemContainers[i]);
            }
            // Destroy only marks the objects for removal, so the list is cleared here to stop
            // IsManaged from reporting them.
            m_CurrentDraggableItemContainers.Clear();
        }
        else
        {
            if (m_CurrentDraggableItemContainers.Contains(draggableItemContainer))
            {
                m_CurrentDraggableItemContainers.Remove(draggableItemContainer);
                Destroy(draggableItemContainer);
            }
        }
    }

    protected virtual void OnClone(ItemContainer oldItemContainer, ItemContainer newItemContainer)
    {
    }
}
