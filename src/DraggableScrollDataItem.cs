using UnityEngine;

/// <summary>
/// A tray item that can be pulled out of its tray: a DraggableItemContainer showing it starts a
/// drag only when m_IsDraggable is set.
/// </summary>
public class DraggableScrollDataItem : ScrollDataItem
{
	public bool m_IsDraggable = true;
}
