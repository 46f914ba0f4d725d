/*
 * One entry of a ScrollData list: an id, the GameObject to display, collider, alignment and sound
 * settings, and an optional highlight object toggled with the highlighted flag. Entries sort by
 * GameObject name.
 */
using UnityEngine;

public class ScrollDataItem : MonoBehaviour, System.IComparable
{
	public enum eAlignment
	{
		CENTER,
		LEFT_OR_BOTTOM,
		RIGHT_OR_TOP		
	}

	public GameObject m_ToBeDisplayed;
	public Collider m_ItemCollider;

	public AudioClip m_SFXTouchBegin;
	public AudioClip m_SFXTouchEnded;
	public AudioClip m_SFXTap;

	public eAlignment m_Alignment;
	public float      m_AlignmentPadding;

	[SerializeField]
	protected string m_ItemId;

	[Tooltip("Item that will be shown by default if the item is highlighted")]
	[SerializeField]
	protected GameObject m_HighlightItem;

	protected bool m_ItemIsHighlighted;
	protected bool m_ShowInTray = true;
	
	public bool ItemIsHighlighted
	{
		get { return m_ItemIsHighlighted; }
	}
	
	public virtual string ItemId
	{
		get { return m_ItemId; }
		set { m_ItemId = value; }
	}

	public bool ShowInTray
	{
		get { return m_ShowInTray; }
		set { m_ShowInTray = value; }
	}

	public int CompareTo(object obj)
	{
		// A null argument or one that is not a ScrollDataItem compares equal (0), the second with
		// a warning; otherwise the order follows the GameObject names.
		int comparedValue = 0;
		if (obj != null)
		{
			ScrollDataItem other = obj as ScrollDataItem;
			if (other != null)
			{
				comparedValue = name.CompareTo(other.name);
			}
			else
			{
				Debug.LogWarning("CompareTo: Object is not an ScrollDataItem");
			}
		}
		return comparedValue;
	}

	public GameObject GetHighlightItem()
	{
		return m_HighlightItem;
	}
	
	public virtual void HighlightItem(bool enable)
	{
		// The flag is set even when there is no highlight object to toggle.
		m_ItemIsHighlighted = enable;
		if (m_HighlightItem != null)
		{
			m_HighlightItem.SetActive(enable);
		}
	}
}
