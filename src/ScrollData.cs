/*
 * Holds the ordered list of ScrollDataItem entries behind a scroll view and controls which are
 * shown and which one is highlighted. On Awake with auto-feed on, the list is rebuilt from child
 * components, inactive ones included, and optionally sorted by GameObject name through
 * ScrollDataItem.CompareTo; every entry is then hidden. Lookups and insertions work by ItemId. The
 * highlighted id is kept so entries shown later get the right highlight state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollData : MonoBehaviour
{
	/// <summary>
	/// With auto-feed on, any serialized contents are replaced during Initialization.
	/// </summary>
	public List<ScrollDataItem> m_ComponentList = new List<ScrollDataItem>();

	[SerializeField]
	protected bool m_AutoFeedComponentList = true;
	[SerializeField]
	protected bool m_SortComponentList = true;

	protected string m_HighlightedItemId;
	/// <summary>
	/// Stops Awake's unforced Initialization from rebuilding a list that is already set up.
	/// </summary>
	protected bool m_IsInitialized;


	public string HighlightedItemId
	{
		get { return m_HighlightedItemId; }
	}
	
	public List<ScrollDataItem> ComponentList
	{
		get { return m_ComponentList; }
	}

	public bool IsInitialized { get { return m_IsInitialized; } }

	#region Monobehaviour CallBacks

	protected virtual void Awake()
	{
		Initialization(false);
	}
	
	protected virtual void OnDestroy()
	{
		m_ComponentList.Clear();
		m_ComponentList = null;
	}

	#endregion

	#region Managing display

	public virtual int GetIndex(string itemId)
	{
		// Returns the first matching index, so with duplicate ids the earliest wins, or -1 when
		// none matches.
		int index = -1;

		for (int i = 0; i < m_ComponentList.Count; ++i)
		{
			ScrollDataItem item = m_ComponentList[i];
			if (item.ItemId == itemId)
			{
				return i;
			}
		}

		return index;
	}
	
	//Insert toInsert in front of nextItem
	public virtual void InsertBefore(ScrollDataItem toInsert, ScrollDataItem nextItem)
	{
		if (toInsert == null)
			return;


		// Removing first keeps the item in the list once; nextItem's index is then taken after the
		// removal.
		if (m_ComponentList.Contains(toInsert))
		{
			m_ComponentList.Remove(toInsert);
		}

		if (nextItem == null)
		{
			m_ComponentList.Insert(m_ComponentList.Count, toInsert);
		}
		else
		{
			int nextIndex = GetIndex(nextItem.ItemId);
			// An unknown nextItem appends, the same as a null one.
			m_ComponentList.Insert(nextIndex < 0 ? m_ComponentList.Count : nextIndex, toInsert);
		}
	}
	
	//Insert toInsert after prevItem
	public virtual void InsertAfter(ScrollDataItem toInsert, ScrollDataItem prevItem)
	{
		if (m_ComponentList.Contains(toInsert))
		{
			m_ComponentList.Remove(toInsert);
		}

		if (toInsert == null)
			return;
		

		if (prevItem == null)
		{
			m_ComponentList.Insert(0, toInsert);
		}
		else
		{
			// If prevItem's id is absent, GetIndex gives -1 and the +1 inserts at the front, as
			// with a null prevItem.
			m_ComponentList.Insert(GetIndex(prevItem.ItemId) +1 , toInsert);
		}
	}


	public ScrollDataItem GetScrollDataItemItemByItemId(string itemId)
	{
		for (int i = 0; i < m_ComponentList.Count; ++i)
		{
			if (m_ComponentList[i].ItemId == itemId)
			{
				return m_ComponentList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// The default true forces a rebuild; Awake passes false, so it only builds the first time.
	/// </summary>
	public virtual void Initialization(bool forceInitialized = true)
	{
		if (!m_IsInitialized || forceInitialized)
		{
			if (m_AutoFeedComponentList)
			{
				m_ComponentList.Clear();
				FeedComponentList();
			}
			
			// Every entry is hidden, including hand-listed ones when auto-feed is off.
			foreach (ScrollDataItem dataItem in m_ComponentList)
			{
				SetComponentVisible(dataItem, false);
			}

			m_IsInitialized = true;
		}
	}

	public virtual void FeedComponentList()
	{
		RefreshComponentList();

		if (m_SortComponentList)
		{
			// Sorting uses CompareTo on GameObject names, so "Item10" comes before "Item2".
			m_ComponentList.Sort();
		}
	}

	public virtual void RefreshComponentList()
	{
		m_ComponentList.Clear();
		m_ComponentList.AddRange(GetComponentsInChildren<ScrollDataItem>(true));
	}
	
	public virtual void HighlightItem(string itemId)
	{
		// Repeating the current id or passing null or empty does nothing; clearing goes through
		// UnHighlightItem.
		if (m_HighlightedItemId != itemId
		&&  !string.IsNullOrEmpty(itemId))
		{
			m_HighlightedItemId = itemId;
			
			foreach (ScrollDataItem dataItem in m_ComponentList)
			{
				// Only entries whose displayed object is active are updated; hidden ones get their
				// state when SetComponentVisible shows them.
				if (dataItem.m_ToBeDisplayed.GetActivePre4())
				{
					if (dataItem.ItemId == m_HighlightedItemId)
					{
						HighlightData(dataItem);
					}
					else
					{
						UnhighlightData(dataItem);
					}
				}
			}
		}
	}

	public virtual void UnHighlightItem()
	{
		// Only active entries with the highlighted id are unhighlighted; the id is cleared either
		// way.
		if (m_HighlightedItemId != null)
		{
			foreach (ScrollDataItem dataItem in m_ComponentList)
			{
				if (dataItem.ItemId==m_HighlightedItemId
				&&  dataItem.m_ToBeDisplayed.GetActivePre4())
				{
					UnhighlightData(dataItem);
				}
			}
		}

		m_HighlightedItemId = null;
	}

	public virtual void SetComponentVisible(ScrollDataItem dataItem, bool visible)
	{
		if (dataItem != null && dataItem.m_ToBeDisplayed != null)
		{
			// Highlight state is re-applied on every show or hide, so it follows
			// m_HighlightedItemId.
			dataItem.m_ToBeDisplayed.SetActiveRecursivelyPre4(visible);

			// Update component display
			if (dataItem.ItemId == m_HighlightedItemId)
			{
				HighlightData(dataItem);
			}
			else
			{
				UnhighlightData(dataItem);
			}
		}
	}

	protected virtual void HighlightData(ScrollDataItem dataItem)
	{
		dataItem.HighlightItem(true);
	}

	protected virtual void UnhighlightData(ScrollDataItem dataItem)
	{
		dataItem.HighlightItem(false);
	}
	#endregion
}
