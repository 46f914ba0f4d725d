/*
 * Keeps a lazily created single instance holding at most 25 gallery entries. Load fills it first
 * by probing saved slots 0 to 24 and keeping those that exist. AddToGallery appends entries and
 * evicts the oldest, at position 0, once the cap is exceeded. Every removal path runs
 * ReorderItems, so each entry's ItemIndex equals its list position. CleanGallery releases
 * per-entry resources but leaves the list intact.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalleryItemManager
{
	private const int DEFAULT_NB_ITEMS = 25;

	public static bool IsInstanceNull { get { return m_Instance == null; } }

	private static GalleryItemManager m_Instance = null;

	private List<GalleryItemData> m_GalleryItemsData = new List<GalleryItemData>();

	public IList<GalleryItemData> GalleryItems { get { return m_GalleryItemsData.AsReadOnly(); } }

	private GalleryItemManager()
	{
		Load();
	}

	~GalleryItemManager()
	{
	}

	public static GalleryItemManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GalleryItemManager();
			}

			return m_Instance;
		}
	}

	public int GetNbTotalItems()
	{
		int nbTotalItems = DEFAULT_NB_ITEMS;

		return nbTotalItems;
	}

	public bool AddToGallery(Texture2D thumbnail, Dictionary<string, object> parameters)
	{
		// The new entry takes index Count, the next free position. With 25 stored it gets 25, the
		// oldest is then evicted, and renumbering makes the new entry 24.
		m_GalleryItemsData.Add(new GalleryItemData(m_GalleryItemsData.Count, thumbnail, parameters));
		if(m_GalleryItemsData.Count > GetNbTotalItems())
		{
			RemoveFromGallery(0);
		}

		return true;
	}

	public void ResetGallery()
	{
		for (int itemIndex = m_GalleryItemsData.Count - 1; itemIndex >= 0; --itemIndex)
		{
			RemoveFromGallery(itemIndex);
		}
	}

	public bool RemoveFromGallery(int itemIndex)
	{
		// An index at or past Count removes nothing, yet the list is still renumbered and true is
		// returned.
		if(itemIndex < m_GalleryItemsData.Count)
		{
			m_GalleryItemsData[itemIndex].CleanItem();
			m_GalleryItemsData[itemIndex].DeleteItem();
			m_GalleryItemsData[itemIndex] = null;
			m_GalleryItemsData.RemoveAt(itemIndex);
		}
		ReorderItems();

		return true;
	}

	public GalleryItemData GetGalleryItem(int itemIndex)
	{
		if (itemIndex < m_GalleryItemsData.Count)
		{
			return m_GalleryItemsData[itemIndex];
		}

		return null;
	}

	public void CleanGallery()
	{
		foreach (GalleryItemData item in m_GalleryItemsData)
		{
			if(item != null)
			{
				item.CleanItem();
			}
		}
	}

	private void ReorderItems()
	{
		// Runs backwards so that RemoveAt does not shift entries not yet visited. The second loop
		// then renumbers, so saved slots 0, 2 and 5 after Load become 0, 1 and 2.
		for (int itemIndex = m_GalleryItemsData.Count - 1; itemIndex >= 0; --itemIndex)
		{
			if (m_GalleryItemsData[itemIndex] == null)
			{
				m_GalleryItemsData.RemoveAt(itemIndex);
			}
		}

		for (int itemIndex = 0; itemIndex < m_GalleryItemsData.Count; ++itemIndex)
		{
			m_GalleryItemsData[itemIndex].ItemIndex = itemIndex;
		}
	}

	private void Load()
	{
		for (int savedItemIndex = 0; savedItemIndex < GetNbTotalItems(); ++savedItemIndex)
		{
			GalleryItemData galleryItemData = new GalleryItemData(savedItemIndex);
			if (galleryItemData.Exist())
			{
				m_GalleryItemsData.Add(galleryItemData);
			}
			else
			{
				galleryItemData.CleanItem();
				galleryItemData = null;
			}
		}
		ReorderItems();
	}
}
