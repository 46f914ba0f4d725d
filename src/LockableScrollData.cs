/*
 * Builds a scroll list from ScrollDataItem components under this object, destroying items that are
 * inactive or, in match mode with hiding enabled, locked, then sorts the rest. Unlocked items come
 * before locked ones, and within a group items order by pack rank then game object name, except
 * BY_NAME, which sorts by name alone. Highlighting a colour item hides its bottle cap and
 * unhighlighting shows it again.
 */
using UnityEngine;
using TelraTia.PackDefinitionModule;

/// <summary>
/// Lockable scroll data. Will add any scroll data item that is found
/// as a component on a child.
/// </summary>
public class LockableScrollData : ScrollData
{
	/// <summary>
	/// UNLOCKED_FIRST_BY_PACK ranks unlocked items by pack too; UNLOCKED_FIRST_LOCKED_ONLY_BY_PACK
	/// ranks only locked items by pack and unlocked ones by name.
	/// </summary>
	public enum eSorting
	{
		UNLOCKED_FIRST_BY_PACK,
		UNLOCKED_FIRST_LOCKED_ONLY_BY_PACK,
		BY_NAME
	}

	public bool m_DeleteLockedItems;
	public eSorting m_Sorting;

	#region overrides

	override public void FeedComponentList()
	{
		m_ComponentList.Clear();

		// All three must hold: the serialized flag, a config value that defaults to true, and the
		// MATCH_THIS game mode; otherwise locked items stay listed.
		bool deleteLockedItems = m_DeleteLockedItems &&
				ConfigurationManager.Instance.GetBoolValue("MatchThis_HideLockedItems", true) &&
				PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS;
		foreach(ScrollDataItem scrollDataItem in GetComponentsInChildren<ScrollDataItem>())
		{
			if(ActiveItemManager.Instance.IsInactive(scrollDataItem.ItemId) ||
				(deleteLockedItems && !LockableItem.IsItemUnlocked(scrollDataItem.ItemId)))
			{
				// Unity's Destroy is deferred to the end of the frame, so the object still exists
				// now but is simply left out of the list.
				Destroy(scrollDataItem.gameObject);
			}
			else
			{
				m_ComponentList.Add(scrollDataItem);
			}
		}

		switch(m_Sorting)
		{
		// Any value not handled by the cases below, including UNLOCKED_FIRST_BY_PACK, uses the
		// pack-ordered comparer.
		default:
			m_ComponentList.Sort(CompareItemsByIsLocked1);
			break;
		case eSorting.UNLOCKED_FIRST_LOCKED_ONLY_BY_PACK:
			m_ComponentList.Sort(CompareItemsByIsLocked2);
			break;
		case eSorting.BY_NAME:
			m_ComponentList.Sort(CompareItemsByIsLocked3);
			break;
		}
	}

	protected override void HighlightData(ScrollDataItem dataItem)
	{
		base.HighlightData(dataItem);

		if(dataItem is ColorScrollDataItem)
		{
			GameObject bottleCap = (dataItem as ColorScrollDataItem).m_BottleCap.gameObject;
			bottleCap.SetActive(false);
		}
	}

	protected override void UnhighlightData(ScrollDataItem dataItem)
	{
		base.UnhighlightData(dataItem);

		if(dataItem is ColorScrollDataItem)
		{
			if((dataItem as ColorScrollDataItem).m_BottleCap != null &&
				(dataItem as ColorScrollDataItem).m_BottleCap.gameObject != null)
			{
				GameObject bottleCap = (dataItem as ColorScrollDataItem).m_BottleCap.gameObject;
				bottleCap.SetActive(true);
			}
		}
	}

	#endregion

	#region protected/private

	private static int CompareItemsByIsLocked1(ScrollDataItem scrollDataItem1, ScrollDataItem scrollDataItem2)
	{
		return CompareItemsByIsLocked(scrollDataItem1, scrollDataItem2, true);
	}
    private static int CompareItemsByIsLocked2(ScrollDataItem scrollDataItem1, ScrollDataItem scrollDataItem2)
	{
		return CompareItemsByIsLocked(scrollDataItem1, scrollDataItem2, false);
	}
    private static int CompareItemsByIsLocked3(ScrollDataItem scrollDataItem1, ScrollDataItem scrollDataItem2)
	{
		return scrollDataItem1.name.CompareTo(scrollDataItem2.name);
	}
	
	/// <summary>
	/// Negative puts item 1 first. Example: two unlocked items, one in a non-default pack (rank 2)
	/// and one in the default pack (rank 0), give 2.CompareTo(0) = 1 when ordering by pack, so the
	/// default-pack item comes first; equal ranks fall back to name order.
	/// </summary>
	private static int CompareItemsByIsLocked(ScrollDataItem scrollDataItem1, ScrollDataItem scrollDataItem2, bool orderUnlockedItemByPack)
	{
		int compareValue = 0;

		// A null on either side compares as equal.
		if(scrollDataItem1 != null && scrollDataItem2 != null)
		{
			bool isItem1Unlocked = LockableItem.IsItemUnlocked(scrollDataItem1.ItemId);
			bool isItem2Unlocked = LockableItem.IsItemUnlocked(scrollDataItem2.ItemId);
			if (isItem1Unlocked && isItem2Unlocked)
			{
				if (orderUnlockedItemByPack)
				{
					compareValue = GetPackIndex(scrollDataItem1.ItemId).CompareTo( GetPackIndex(scrollDataItem2.ItemId) );
				}
				if (compareValue == 0)
				{
					compareValue = scrollDataItem1.name.CompareTo(scrollDataItem2.name);
				}
			}
			else if (!isItem1Unlocked && !isItem2Unlocked)
			{
				compareValue = GetPackIndex(scrollDataItem1.ItemId).CompareTo( GetPackIndex(scrollDataItem2.ItemId) );
				if (compareValue == 0)
				{
					compareValue = scrollDataItem1.name.CompareTo(scrollDataItem2.name);
				}
			}
			else if (isItem1Unlocked && !isItem2Unlocked)
			{
				compareValue = -1;
			}
			else if (!isItem1Unlocked && isItem2Unlocked)
			{
				compareValue = 1;
			}
		}

		return compareValue;
	}

	/// <summary>
	/// Rank: no pack or the default pack is 0, the pack named UnlockAll is 1, any other pack is 2.
	/// </summary>
	private static int GetPackIndex(string itemId)
	{
		Pack pack = PackDefinition.Instance.GetPackForItem(itemId);

		if (pack == null || pack.IsDefaultPack)
		{
			return 0;
		}
		if( pack.Name == "UnlockAll")
		{
			return 1;
		}
		return 2;
	}
	#endregion
}
