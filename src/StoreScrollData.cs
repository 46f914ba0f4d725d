/*
 * Lays out store packs into scroll rows, the StoreScrollDataItem entries of m_ComponentList, with
 * up to m_NumColumns packs per row. FeedComponentList does the work only once: it initializes
 * every pack, places the all-packs item alone in the last row if it is unlocked and in the first
 * row otherwise, and then fills the remaining rows first with the selected locked pack, next with
 * other locked packs, and last with unlocked packs. Each pack goes into the first row with a free
 * column, at a column position worked out for the current layout. An ad banner entry is appended
 * once its feed reports banners.
 */
#region Using Directives

using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

#endregion Using Directives

#region Class Declaration
public class StoreScrollData : ScrollData
{
    public enum eLayoutType
    {
		FIXED_WIDTH,
		DYNAMIC,
	} 
	
    #region Fields
    /// <summary>
    /// Column spacing used only by the FIXED_WIDTH layout.
    /// </summary>
    public float m_PackWidth = 512.0f;
    /// <summary>
    /// Maximum number of packs per row; the DYNAMIC layout also divides the screen width by it.
    /// </summary>
    public int m_NumColumns = 1;

    public eLayoutType m_CurrentLayout;
    
	// List of controllers:
    public List<PackController> m_PackList;

    // Ad Banner:
    public AdBannerDataItem m_AdBannerDataItem;

    protected bool m_IsLocked = false;
    /// <summary>
    /// Set on the first FeedComponentList call, so any later call does nothing.
    /// </summary>
    protected bool m_ComponentsListFed = false;
    #endregion Fields

    #region Methods Inherited from Superclass
    public override void FeedComponentList()
    {        
        if(!m_ComponentsListFed)
        {
            m_ComponentsListFed = true;
            // The base runs first, before the placement steps below read rows from
            // m_ComponentList.
            base.FeedComponentList();

            // Init Packs Controllers:
            InitPacks();

            // Create Items:
            CreateSubItemList();
            
            // Feed  banner controller
            if(m_AdBannerDataItem != null)
            {
                // The banner callback runs after every row has been filled, so any banner entry
                // lands after all the pack rows.
                m_AdBannerDataItem.ShowBanner(OnBannerFeedLoaded);
            }
        }
    }
    #endregion Methods Inherited from Superclass
    
    #region Methods Defined in Subclass
    protected virtual void InitPacks()
    {
        // InitPack makes each pack send PACK_INITIALIZED to its observers.
        m_PackList.ForEach(x => { 
            if(x.GetComponent<PackController>() != null)
            {
                x.GetComponent<PackController>().InitPack();
            }
        });
    }
	
	protected virtual void CreateSubItemList()
	{
        // initial configuration:
        
        // Check if all the packs unlocked by the all-packs item are already unlocked
        List<string> allPacksItemProductNames = FindAllPacksItem().Pack.ProductNamesToUnlock;
        // m_PackList must contain a pack whose product has UnlocksMultiplePacks; otherwise
        // FindAllPacksItem returns null and this line throws.
        bool allowAllPacksItemMoveUp = true;
        // Names with no matching pack are skipped and do not block the move; one found pack that
        // is still locked does. For example, with names A and B, A unlocked and B locked, the flag
        // ends false.
        foreach (string productName in allPacksItemProductNames)
        {
            PackController pack = m_PackList.Find(p => p.name == productName);
            if (pack != null && !pack.Pack.IsUnlocked)
            {
                allowAllPacksItemMoveUp = false;
            }
        }

        // Handle the all-packs item based on whether its conditions are met
        if (allowAllPacksItemMoveUp)
        {
            // The all-packs product is marked unlocked in place, and InitPack re-sends
            // PACK_INITIALIZED to its observers.
            FindAllPacksItem().Pack.IsUnlocked = true;
			FindAllPacksItem().InitPack();
        }
        // The all-packs item is placed at column 0 with a zero offset. Because RowHasAllPacks
        // makes FindFirstEmptySlot skip that row, no other pack is ever added to it.
        AddItemsInSublist(FindAllPacksItem().Pack.IsUnlocked ? (m_ComponentList.Last() as StoreScrollDataItem) : (m_ComponentList.First() as StoreScrollDataItem), Vector3.zero, 0, FindAllPacksItem());

        // Handle actions to resize and populate all rows depending on whether there is a custom-selected item
		if(IsAnyItemSelected() && !FindSelectedItem().Pack.IsUnlocked)
		{
			// A selected locked pack is placed before every other regular pack, so it takes the
			// earliest free slot.
			AddPackFromTop(FindSelectedItem());
		}
		
		// Selected packs are skipped here: a locked one was already placed above, and an unlocked
		// one is placed in the loop below.
		foreach (PackController pack in m_PackList)
		{
			// Ignore selected items
			if(pack.StoreItemSelected)
			{
				continue;
			}
			
			// Ignore the all-packs item
			if (pack.Pack.UnlocksMultiplePacks)
            {
                continue;
            }

            // Add locked items
			if(!pack.Pack.IsUnlocked)
			{
				AddPackFromTop(pack);
			}
		}
		
		// Add all other sorted items
		foreach (PackController pack in m_PackList)
		{
			// Ignore selected locked items
			if(pack.StoreItemSelected && !pack.Pack.IsUnlocked)
			{
				// Skipped because it was already placed at the top.
				continue;
			}
			
			// Ignore the all-packs item
			if (pack.Pack.UnlocksMultiplePacks)
            {
                continue;
            }

            // Add unlocked items
			if(pack.Pack.IsUnlocked)
			{
				AddPackFromTop(pack);
			}
		}
	}
	
	protected Vector3 GetColumnPosition(int columnIndex)
	{
		Vector3 position = Vector3.zero;
		switch(m_CurrentLayout)
		{
			case eLayoutType.FIXED_WIDTH:
				// For example, with width 512 and 2 columns, column 0 gives -512 + 256 = -256 and
				// column 1 gives 256, so the columns are centred on x = 0.
				float fixedPositionX = -(m_PackWidth * m_NumColumns / 2.0f) + m_PackWidth * (0.5f + columnIndex);
				position.Set(fixedPositionX, 0.0f, -0.1f);
				break;
				
			case eLayoutType.DYNAMIC :
				// The visible world width of the orthographic GUI camera is orthographicSize × 2 ×
				// aspect; with size 5 and aspect 1.6 that is 16, so 2 columns are 8 wide and
				// centred at -4 and 4.
				float worldScreenWidth = CameraManager.Instance.GUICamera.orthographicSize * CameraManager.Instance.GUICamera.aspect * 2.0f;
				float dynamicPacksWidth = worldScreenWidth / m_NumColumns;
				float dynamicPositionX = -(worldScreenWidth / 2.0f) + dynamicPacksWidth * (0.5f + columnIndex);
				position.Set(dynamicPositionX, 0.0f, -0.1f);
				break;
		}
		return position;
	}
	
	protected void AddPackFromTop(PackController pack)
	{
		sSlotPosition slot = FindFirstEmptySlot();
		AddItemsInSublist((m_ComponentList[slot.row] as StoreScrollDataItem), GetColumnPosition(slot.column), slot.column, pack);
	}
	
	protected struct sSlotPosition
	{
		public int row, column;
		
		public sSlotPosition(int crtRow, int crtColumn)
		{
			this.row = crtRow;
			this.column = crtColumn;
		}
	}
	protected sSlotPosition FindFirstEmptySlot()
	{
		sSlotPosition slot = new sSlotPosition(-1, -1);
		// The row must not hold the all-packs item and must have fewer than m_NumColumns packs. If
		// no row qualifies, row is null and reading m_SubItems on it throws.
		ScrollDataItem row = m_ComponentList.Find(x => !RowHasAllPacks(x as StoreScrollDataItem) && (x as StoreScrollDataItem).m_SubItems.Count < m_NumColumns);
		slot.row = m_ComponentList.IndexOf(row);
		// The current count is the index of the next free column.
		slot.column = (row as StoreScrollDataItem).m_SubItems.Count;
		return slot;
	}

    protected bool RowHasAllPacks(StoreScrollDataItem row)
    {
        // Every sub-item GameObject must carry a PackController with a valid Pack for this check.
        return row.m_SubItems.Any(c => c.GetComponent<PackController>().Pack.UnlocksMultiplePacks);
    }

    protected void AddItemsInSublist(StoreScrollDataItem row, Vector3 pos, int subItemIndex, PackController item)
    {
        // A pack already in this row is not added again.
        if (!row.m_SubItems.Contains(item.gameObject))
        {
            row.m_SubItems.Add(item.gameObject);

            // The newly added object is moved under the row's m_ToBeDisplayed and given the
            // column's local position.
            if (row.m_SubItems[subItemIndex] != null)
            {    
                row.m_SubItems.Last().transform.parent = row.m_ToBeDisplayed.transform;   
                row.m_SubItems.Last().transform.localPosition = pos;
            }
        }
        
    }

    protected bool IsAnyItemSelected()
    {
        return m_PackList.Any(c => c.StoreItemSelected);
    }

    protected PackController FindSelectedItem()
    {
        return m_PackList.Find(c => c.StoreItemSelected);
    }

    protected PackController FindAllPacksItem()
    {
        // Returns the first pack whose product unlocks multiple packs, or null if there is none.
        return m_PackList.Find(c => c.Pack.UnlocksMultiplePacks);
    }
    
    #endregion Methods Defined in Subclass
    
    #region Banners
    protected void OnBannerFeedLoaded(bool hasBanners)
    {
        if(hasBanners)
        {
            // Appended after the pack rows, so the banner becomes the last entry in the list.
            m_ComponentList.Add(m_AdBannerDataItem); 
        }   
    }
    #endregion
}
#endregion
