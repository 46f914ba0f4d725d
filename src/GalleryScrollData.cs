/*
 * Builds one scroll cell per group of m_NbItemsPerCell gallery entries. Each cell is a child
 * GameObject carrying a component of m_GalleryScrollDataCellType, with an inner display object. It
 * then hands itself to the scroll controller and resets it, so the controller sees the new cells.
 * Both Awake and RefreshCells tear down existing cells before rebuilding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GalleryScrollData : ScrollData
{
	public ScrollItemController m_ScrollItemController;
	public GameObject m_CellItemPrefab;
	public BoxCollider m_Bounds;
	public int m_NbItemsPerCell = 1;
	public bool m_InvertedOrder = true;

	protected List<GalleryScrollDataCell> m_Cells = new List<GalleryScrollDataCell>();
	protected Type m_GalleryScrollDataCellType = typeof(GalleryScrollDataCell);

	public IList<GalleryScrollDataCell> Cells { get { return m_Cells.AsReadOnly(); } }

	protected override void Awake()
	{
		base.Awake();

		InitializeCells();
	}

	public void RefreshCells()
	{
		Initialization(true);
		InitializeCells();
	}

	protected virtual void LoadCells()
	{
		UnloadCells();
		if (m_ScrollItemController != null)
		{
			// Rounds up so a partial group gets its own cell: 7 entries at 3 per cell give 3
			// cells, the last holding one, named up to GalleryItem_Cell_002.
			int nbCells = Mathf.CeilToInt((float)GalleryItemManager.Instance.GalleryItems.Count / (float)m_NbItemsPerCell);
			for (int cellIndex = 0; cellIndex < nbCells; ++cellIndex)
			{
				GameObject go = new GameObject("GalleryItem_Cell_" + cellIndex.ToString("000"));
				// The as-cast yields null when the configured type is not a GalleryScrollDataCell,
				// and that object is destroyed.
				GalleryScrollDataCell cell = go.AddComponent(m_GalleryScrollDataCellType) as GalleryScrollDataCell;
				if (cell != null)
				{
					go.transform.parent = this.transform;
					go.transform.localPosition = Vector3.zero;

					cell.m_ToBeDisplayed = new GameObject(go.name);
					cell.m_ToBeDisplayed.transform.parent = go.transform;
					cell.m_ToBeDisplayed.transform.localPosition = Vector3.zero;

					cell.LoadCellItems(cellIndex, m_Bounds, m_ScrollItemController.IsVertical, m_CellItemPrefab, m_NbItemsPerCell, m_InvertedOrder);
					// Cells that loaded no items are destroyed rather than kept as empty scroll
					// entries.
					if(cell.CellItems.Count > 0)
					{
						m_Cells.Add(cell);
						m_ComponentList.Add(cell);
					}
					else
					{
						UnityEngine.Object.Destroy(go);
						go = null;
					}
				}
				else
				{
					UnityEngine.Object.Destroy(go);
					go = null;
				}
			}
		}
	}

	protected void UnloadCells()
	{
		if (m_Cells != null)
		{
			foreach (GalleryScrollDataCell cell in m_Cells)
			{
				if (cell != null)
				{
					Destroy(cell.gameObject);
				}
			}

			m_Cells.Clear();
		}

		// The inherited component list is cleared entirely, not only of cells.
		if (m_ComponentList != null)
		{
			m_ComponentList.Clear();
		}
	}

	protected void InitializeCells()
	{
		LoadCells();
		if (m_ScrollItemController != null)
		{
			m_ScrollItemController.ScrollData = this;
			m_ScrollItemController.ResetScrollController();
		}
	}
}
