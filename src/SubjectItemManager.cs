using UnityEngine;

/// <summary>
/// An ItemManager whose own observers (the views) hear which tray item was chosen: a tap on an item
/// and a drop of a dragged item are passed on with the item's container, while its touch states
/// still tell which of the two it was.
/// </summary>
public class SubjectItemManager : ItemManager
{
	protected override void OnItemTouchTap(ItemContainer itemContainer)
	{
		base.OnItemTouchTap(itemContainer);
		NotifyObservers(itemContainer);
	}

	protected override void OnItemTouchDrop(ItemContainer itemContainer)
	{
		base.OnItemTouchDrop(itemContainer);
		NotifyObservers(itemContainer);
	}
}
