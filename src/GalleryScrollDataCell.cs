/*
 * Builds one row or column of a scrolling photo list: each cell shows nbItems photos from
 * GalleryItemManager's list, spaced evenly inside the cell's bounds. LoadCellItems first destroys
 * the cell's previous items. For each slot it then works out the list index and position, and
 * LoadCellItem instantiates the prefab, parents it and hands it its GalleryItemData. The cell
 * keeps the created components so the next load or unload can destroy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class GalleryScrollDataCell : ScrollDataItem
{
    private List<GalleryScrollDataCellItem> m_CellItems = new List<GalleryScrollDataCellItem>();

    public GalleryScrollDataCell() : base()
    {
    }

    public IList<GalleryScrollDataCellItem> CellItems
    {
        // Read-only view of the live list; callers cannot add or remove items through it.
        get { return m_CellItems.AsReadOnly() as IList<GalleryScrollDataCellItem>; }
    }

    // Load cell items from scroll data item
    public virtual void LoadCellItems(int cellIndex, BoxCollider bounds, bool isTrayVertical, GameObject cellItemPrefab, int nbItems, bool fromLastToNewest)
    {
        // Clearing first keeps a reloaded cell from stacking new items on old ones; with null
        // bounds the cell ends up empty.
        UnloadCellItems();

        if (bounds != null)
        {
            for (int j = 0; j < nbItems; j++)
            {
                // Slots are numbered across cells: cell 2 with 3 items per cell covers indexes 6,
                // 7 and 8.
                int itemIndex = cellIndex * nbItems + j;
                
                if (isTrayVertical)
                {
                    float colSize = bounds.bounds.size.x / nbItems;
                    // Columns are centred in equal slices of the width: a width of 3 with 3 items
                    // gives x = -1, 0 and 1.
                    Vector3 colPosition = new Vector3(-bounds.bounds.extents.x + colSize * j + colSize * 0.5f, 0, 0);

                    LoadCellItem(cellIndex, itemIndex, colPosition, cellItemPrefab, fromLastToNewest);
                }
                else
                {
                    float rowSize = bounds.bounds.size.y / nbItems;
                    // Rows run from top to bottom, the first centred half a row below the top
                    // edge.
                    Vector3 rowPosition = new Vector3(0, bounds.bounds.extents.y - rowSize * j - rowSize * 0.5f, 0);
                    
                    LoadCellItem(cellIndex, itemIndex, rowPosition, cellItemPrefab, fromLastToNewest);
                }
            }
        }
    }

    // Unload cell items
    protected void UnloadCellItems()
    {
        if (m_CellItems != null)
        {
            foreach (GalleryScrollDataCellItem cellItem in m_CellItems)
            {
                if (cellItem != null)
                {
                    GameObject.Destroy(cellItem.gameObject);
                }
            }

            m_CellItems.Clear();
        }
    }

    // Load item at index in cell
    protected void LoadCellItem(int cellIndex, int cellItemIndex, Vector3 cellItemPosition, GameObject cellItemPrefab, bool fromLastToNewest)
    {
        IList<GalleryItemData> list = GalleryItemManager.Instance.GalleryItems;

        if (fromLastToNewest)
        {
            // Reverses the order so slot 0 shows the last list entry: with 10 items, 0 maps to 9
            // and 9 maps to 0.
            cellItemIndex = (list.Count - 1) - cellItemIndex;
        }

        // Slots past either end of the list stay empty, so the final cell may be only partly
        // filled.
        if (cellItemIndex >= 0 && cellItemIndex < list.Count)
        {
            GalleryItemData itemData = list[cellItemIndex];

            if (itemData != null)
            {
                GameObject cellItemObject = UnityEngine.Object.Instantiate(cellItemPrefab) as GameObject;

                GalleryScrollDataCellItem cellItem = cellItemObject.GetComponent<GalleryScrollDataCellItem>();

                if (cellItem != null)
                {
                    // When m_ToBeDisplayed is null the item is parented to the cell itself.
                    cellItemObject.transform.parent = m_ToBeDisplayed != null ? m_ToBeDisplayed.transform : transform;
                    cellItemObject.transform.localPosition = cellItemPosition;
                    cellItemObject.name = string.Format("GalleryItem_" + cellItemIndex);

                    // Set gallery item to show
                    cellItem.SetGalleryItem(itemData);

                    // Add to cell list
                    m_CellItems.Add(cellItem);
                }
                else
                {
                    // A prefab without GalleryScrollDataCellItem produces no item, and its
                    // instance is removed so it does not linger in the scene.
                    UnityEngine.Object.Destroy(cellItemObject);
                    cellItemObject = null;
                }
            }
        }
    }
}
