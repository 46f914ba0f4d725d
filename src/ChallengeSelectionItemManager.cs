using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item manager of the challenge selection tray: keeps the arrow over the pagination star of the
/// challenge the tray shows.
/// </summary>
public class ChallengeSelectionItemManager : ItemManager
{
	#region Fields

	/// <summary>
	/// The pagination star of each challenge, by challenge name (filled by ChallengeSelectionView).
	/// </summary>
	public Dictionary<string, GameObject> m_StarMapping = new Dictionary<string, GameObject>();

	public Transform m_Arrow;
	public Vector3 m_ArrowOffset = Vector3.zero;

	#endregion

	#region Methods

	/// <summary>
	/// Puts the arrow over the star of that challenge; an unknown challenge leaves it where it is.
	/// </summary>
	public void SnapArrowToItem(string challengeName)
	{
		GameObject star;
		if (m_Arrow != null && challengeName != null && m_StarMapping.TryGetValue(challengeName, out star) && star != null)
		{
			m_Arrow.position = star.transform.position + m_ArrowOffset;
		}
	}

	protected override void OnScrollSelectItem(ScrollDataItem dataItem)
	{
		base.OnScrollSelectItem(dataItem);
		if (dataItem != null)
		{
			SnapArrowToItem(dataItem.ItemId);
		}
	}

	protected override void OnItemSnap(ScrollDataItem dataItem)
	{
		base.OnItemSnap(dataItem);
		if (dataItem != null)
		{
			SnapArrowToItem(dataItem.ItemId);
		}
	}

	#endregion
}
