/*
 * Holds the current creation in static fields and moves it to and from numbered slots through
 * CreationPersistencyManager. Each texture setter destroys the texture it replaces, so a property
 * takes ownership of whatever texture it is given. Loading reads the files at once, but saving
 * only starts coroutines, so the files are written on a later frame.
 */
using UnityEngine;

// store data about the current sticker game creation
public class StickerGameCreationData : object
{
	// Fields
	////////////////////////////////////////////////////////////////////////////////

	private static Texture2D m_BackgroundTexture;
	private static Texture2D m_CreationAsTexture;
	private static Texture2D m_CreationThumbnailAsTexture;
	private static string m_CreationAsXML = string.Empty;

	// Properties
	////////////////////////////////////////////////////////////////////////////////

	public static Texture2D BackgroundTexture
	{
		get
		{
			return m_BackgroundTexture;
		}

		set
		{
			// The null check lets Clear, and loads that find no file, assign null without a
			// destroy call.
			if (m_BackgroundTexture != null)
			{
				GameObject.Destroy(m_BackgroundTexture);
			}

			m_BackgroundTexture = value;
		}
	}
	
	public static Texture2D CreationAsTexture
	{
		get
		{
			return m_CreationAsTexture;
		}
		
		set
		{
			if (m_CreationAsTexture != null)
			{
				GameObject.Destroy(m_CreationAsTexture);
			}
			
			m_CreationAsTexture = value;
		}
	}

	public static Texture2D CreationThumbnailAsTexture
	{
		get
		{
			return m_CreationThumbnailAsTexture;
		}
		
		set
		{
			if (m_CreationThumbnailAsTexture != null)
			{
				GameObject.Destroy(m_CreationThumbnailAsTexture);
			}
			
			m_CreationThumbnailAsTexture = value;
		}
	}

	public static string CreationAsXML
	{
		get
		{
			return m_CreationAsXML;
		}

		set
		{
			m_CreationAsXML = value;
		}
	}
	
	// Methods
	////////////////////////////////////////////////////////////////////////////////
	
	public static void Clear()
	{
		// CreationAsXML is left unchanged by Clear.
		BackgroundTexture = null;
		CreationAsTexture = null;
		CreationThumbnailAsTexture = null;
	}

	public static bool LoadDataFromLastCreationSlot()
	{
		int creationId = CreationPersistencyManager.GetLastCreationSlot();
		// GetLastCreationSlot returns m_MaximumCreations when no slot directory exists, so this
		// value means nothing has been saved yet.
		if (creationId == CreationPersistencyManager.m_MaximumCreations)
		{
			return false;
		}

		LoadData(creationId);
		return true;
	}

	public static void LoadData(int creationId)
	{
		BackgroundTexture = CreationPersistencyManager.GetCreationBackgroundTexture2D(creationId);
		CreationAsTexture = CreationPersistencyManager.GetCreationThumbnailTexture2D(creationId);
		// A missing file gives a null texture, or an empty string for the XML.
		CreationAsXML = CreationPersistencyManager.GetCreationXML(creationId);
	}

	public static void SaveData(int creationId)
	{
		CreationPersistencyManager.SaveCreationBackgroundToDisk(creationId, BackgroundTexture);
		// A null thumbnail deletes any thumbnail file already saved in that slot.
		CreationPersistencyManager.SaveCreationThumbnailToDisk(creationId, CreationThumbnailAsTexture);
		CreationPersistencyManager.SaveCreationXMLToDisk(creationId, CreationAsXML);
	}

	public static bool SaveDataInFirstEmptyCreationSlot(bool removeOlderIfFull = true)
	{
		int emptyCreationSlot = CreationPersistencyManager.GetFirstEmptyCreationSlot();
		if (emptyCreationSlot == CreationPersistencyManager.m_MaximumCreations)
		{
			if (removeOlderIfFull)
			{
				// With 12 slots, deleting slot 0 moves slots 1 to 11 down to 0 to 10, which frees
				// slot 11.
				CreationPersistencyManager.DeleteCreationToDisk(0);
			}
			else
			{
				return false;
			}
		}

		// The slot is looked up again after the deletion, so a full store saves into slot
		// m_MaximumCreations - 1.
		emptyCreationSlot = CreationPersistencyManager.GetFirstEmptyCreationSlot();
		SaveData(emptyCreationSlot);
		return true;
	}
}
