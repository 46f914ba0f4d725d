using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// A system to perform the persistency of data related to the drawn app.
/// 1- load the app background from the "CreationBackground.png" file
/// 2- load the app thumbnail from the "CreationThumbnail.png" file
/// 3- load the app from the "CreationXML.xml" file
/// </summary>
public class CreationPersistencyManager : MonoBehaviour
{
	// Constants
	////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Height of the background, in pixels.
	/// </summary>
	public const float			CREATION_BACKGROUND_HEIGHT = 768f;

	/// <summary>
	/// Scale factor of the thumbnail relative to the background.
	/// </summary>
	public const float			CREATION_THUMBNAIL_FACTOR = 0.25f;

	/// <summary>
	/// Original width/height ratio of the background.
	/// </summary>
	public const float			CREATION_BACKGROUND_WIDTH_RATIO = 1.3333f;

	/// <summary>
	/// Name of the level that has to be saved/loaded.
	/// </summary>
	public static string		m_CreationXMLFilename = "CreationXML";

	/// <summary>
	/// Name of the app thumbnail texture file that has to be saved/loaded.
	/// </summary>
	public static string		m_CreationThumbnailFilename = "CreationThumbnail";

	/// <summary>
	/// Name of the app background texture file that has to be saved/loaded.
	/// </summary>
	public static string		m_CreationBackgroundFilename = "CreationBackground";

	/// <summary>
	/// Name of the app folder on the device hard-drive.
	/// </summary>
	public static string		m_CreationDirectoryPath = "StickerGame/Creations";

	public static int			m_MaximumCreations = 12;


	// Members
	////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// System path of the app folder on the device hard-drive.
	/// </summary>
	private static string		m_CreationRealDirectoryPath;

	// Did we already initialize the directory path ?
	private static bool			m_IsInitialized = false;


	// Methods
	////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Full initialization of the persistency directories
	/// </summary>
	private static void Initialization()
	{
		if (!m_IsInitialized)
		{
			m_IsInitialized = true;
			UpdateCreationDirectoryPath(m_CreationDirectoryPath);
		}
	}

	/// <summary>
	/// Changes the sub-directory name to write/read from, and refresh the full path to the directory.
	/// </summary>
	public static void UpdateCreationDirectoryPath(string directoryPath)
	{
		Initialization();

		m_CreationDirectoryPath = directoryPath;
		m_CreationRealDirectoryPath = Path.Combine(Application.persistentDataPath, directoryPath + Path.DirectorySeparatorChar);
	}

	/// <summary>
	/// Saves a creation XML file in the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public static void SaveCreationXMLToDisk(int creationId, string creationXML)
	{
		Initialization();
	
		CreateInstance(creationId).SaveCreationXMLToDiskInstance(creationId, creationXML);
	}

	/// <summary>
	/// Saves an app thumbnail texture file in the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public static void SaveCreationThumbnailToDisk(int creationId, Texture2D texture2D)
	{
		Initialization();
	
		CreateInstance(creationId).SaveCreationThumbnailToDiskInstance(creationId, texture2D);
	}

	/// <summary>
	/// Saves an app background texture file in the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public static void SaveCreationBackgroundToDisk(int creationId, Texture2D texture2D)
	{
		Initialization();
	
		CreateInstance(creationId).SaveCreationBackgroundToDiskInstance(creationId, texture2D);
	}

	/// <summary>
	/// Removes a full app folder from the device hard-drive, and shifts the following ones down by one slot.
	/// </summary>
	public static void DeleteCreationToDisk(int creationId)
	{
		Initialization();

		string creationDirectoryPath = GetCreationDirectoryPath(creationId);
		if (IsCreationDirectoryExisting(creationId))
		{
			Directory.Delete(creationDirectoryPath, true);

			for (int creationIdIteration = (creationId + 1); creationIdIteration <= m_MaximumCreations; ++creationIdIteration)
			{
				string currentCreationDirectoryPath = GetCreationDirectoryPath(creationIdIteration);
				if (Directory.Exists(currentCreationDirectoryPath))
				{
					string nextCreationDirectoryPath = GetCreationDirectoryPath(creationIdIteration - 1);
					if (Directory.Exists(nextCreationDirectoryPath))
					{
						Directory.Delete(nextCreationDirectoryPath, true);
					}

					Directory.Move(currentCreationDirectoryPath, nextCreationDirectoryPath);
				}
			}
		}
	}

	/// <summary>
	/// Gets the first empty creation slot, or m_MaximumCreations if all slots are taken.
	/// </summary>
	public static int GetFirstEmptyCreationSlot()
	{
		Initialization();
		
		int returnedCreationSlot = m_MaximumCreations;
		for (int creationIndex=0; creationIndex<m_MaximumCreations; ++creationIndex)
		{
			if (!IsCreationDirectoryExisting(creationIndex))
			{
				returnedCreationSlot = creationIndex;
				break;
			}
		}

		return returnedCreationSlot;
	}
	
	/// <summary>
	/// Gets the last creation slot that has been used.
	/// </summary>
	public static int GetLastCreationSlot()
	{
		Initialization();
		
		int returnedCreationSlot = m_MaximumCreations;
		for (int creationIndex=m_MaximumCreations-1; creationIndex>=0; --creationIndex)
		{
			if (IsCreationDirectoryExisting(creationIndex))
			{
				returnedCreationSlot = creationIndex;
				break;
			}
		}
		
		return returnedCreationSlot;
	}

	/// <summary>
	/// Loads in Disk the app thumbnail PNG, and creates a Texture2D with its content
	/// </summary>
	public static Texture2D GetCreationThumbnailTexture2D(int creationId)
	{
		Initialization();

		int theoreticalHeight = Mathf.RoundToInt(CREATION_BACKGROUND_HEIGHT * CREATION_THUMBNAIL_FACTOR);
		int theoreticalWidth = Mathf.RoundToInt(theoreticalHeight * CREATION_BACKGROUND_WIDTH_RATIO);
		Texture2D texture2D = new Texture2D(theoreticalWidth, theoreticalHeight, TextureFormat.RGB24, false);

		string creationThumbnailFilePath = GetCreationThumbnailFilePath(creationId);

		// if the file exists
		if (File.Exists(creationThumbnailFilePath))
		{
			byte[] creationThumbnailBytes = File.ReadAllBytes(creationThumbnailFilePath);
			ImageConversion.LoadImage(texture2D, creationThumbnailBytes);
			creationThumbnailBytes = null;
		}
		else
		{
			texture2D = null;
		}

		return texture2D;
	}

	/// <summary>
	/// Loads in Disk the app background PNG, and creates a Texture2D with its content
	/// </summary>
	public static Texture2D GetCreationBackgroundTexture2D(int creationId)
	{
		Initialization();

		int theoreticalHeight = Mathf.RoundToInt(CREATION_BACKGROUND_HEIGHT);
		int theoreticalWidth = Mathf.RoundToInt(theoreticalHeight * CREATION_BACKGROUND_WIDTH_RATIO);
		Texture2D texture2D = new Texture2D(theoreticalWidth, theoreticalHeight, TextureFormat.RGB24, false);

		string creationBkgFilePath = GetCreationBackgroundFilePath(creationId);

		// if the file exists
		if (File.Exists(creationBkgFilePath))
		{
			byte[] creationBackgroundBytes = File.ReadAllBytes(creationBkgFilePath);
			ImageConversion.LoadImage(texture2D, creationBackgroundBytes);
			creationBackgroundBytes = null;
		}
		else
		{
			texture2D = null;
		}

		return texture2D;
	}

	/// <summary>
	/// Loads in Disk the app XML file, and returns its content, or an empty string if there is none
	/// </summary>
	public static string GetCreationXML(int creationId)
	{
		Initialization();

		string creationXMLFilePath = GetCreationXMLFilePath(creationId);
		string creationXML = string.Empty; // we instantiate this string from an empty string, but it'll be filled with the file content.

		// if file exists, Loading app level
		if (File.Exists(creationXMLFilePath))
		{
			creationXML = File.ReadAllText(creationXMLFilePath);
		}

		return creationXML;
	}

	////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Creates an instance of this class, that will automatically destroy itself while performing an asynchronous copy via coroutine.
	/// </summary>
	private static CreationPersistencyManager CreateInstance(int creationId)
	{
		// Create the callback receiver GameObject
		GameObject gameObject = new GameObject("CreationPersistencyManager_"+ creationId);

		// return the CreationPersistencyManager object.
		return (CreationPersistencyManager)gameObject.AddComponent<CreationPersistencyManager>();
	}

	/// <summary>
	/// Gets the file name for the app thumbnail.
	/// </summary>
	private static string GetCreationThumbnailFilePath(int creationId)
	{
		string creationFilePath = GetCreationDirectoryPath(creationId);
		
		StringBuilder creationThumbnailFilenameBuilder = new StringBuilder(creationFilePath);
		creationThumbnailFilenameBuilder.Append(m_CreationThumbnailFilename).Append(".png");
		
		return creationThumbnailFilenameBuilder.ToString();
	}

	/// <summary>
	/// Gets the file name for the app background.
	/// </summary>
	private static string GetCreationBackgroundFilePath(int creationId)
	{
		string creationFilePath = GetCreationDirectoryPath(creationId);
		
		StringBuilder creationBackgroundFilenameBuilder = new StringBuilder(creationFilePath);
		creationBackgroundFilenameBuilder.Append(m_CreationBackgroundFilename).Append(".png");
		
		return creationBackgroundFilenameBuilder.ToString();
	}

	/// <summary>
	/// Gets the file name for the app XML.
	/// </summary>
	private static string GetCreationXMLFilePath(int creationId)
	{
		string creationFilePath = GetCreationDirectoryPath(creationId);
		
		StringBuilder creationFilenameBuilder = new StringBuilder(creationFilePath);
		creationFilenameBuilder.Append(m_CreationXMLFilename).Append(".xml");
		
		return creationFilenameBuilder.ToString();
	}

	/// <summary>
	/// Gets the app folder path on the device hard-drive.
	/// </summary>
	private static string GetCreationDirectoryPath(int creationId)
	{
		string returnedString = (m_CreationRealDirectoryPath + creationId + Path.DirectorySeparatorChar);
		return returnedString;
	}

	/// <summary>
	/// Determines if directory existing for an app.
	/// </summary>
	private static bool IsCreationDirectoryExisting(int creationId)
	{
		string creationDirectoryPath = GetCreationDirectoryPath(creationId);
		bool returnedValue = Directory.Exists(creationDirectoryPath);
		return returnedValue;
	}

	/// <summary>
	/// Creates the app directory.
	/// </summary>
	private static void CreateDirectoryForCreation(int creationId)
	{
		string creationDirectoryPath = GetCreationDirectoryPath(creationId);
		Directory.CreateDirectory(creationDirectoryPath);
	}

	/// <summary>
	/// Saves an xml file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public void SaveCreationXMLToDiskInstance(int creationId, string creationXML)
	{
		StartCoroutine(SaveCreationAsXMLToDiskCoroutine(creationId, creationXML));
	}

	/// <summary>
	/// Saves an app thumbnail texture file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public void SaveCreationThumbnailToDiskInstance(int creationId, Texture2D texture2D)
	{
		StartCoroutine(SaveCreationThumbnailToDiskCoroutine(creationId, texture2D));
	}

	/// <summary>
	/// Saves an app background texture file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	public void SaveCreationBackgroundToDiskInstance(int creationId, Texture2D texture2D)
	{
		StartCoroutine(SaveCreationBackgroundToDiskCoroutine(creationId, texture2D));
	}

	/// <summary>
	/// Saves an app xml file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	private IEnumerator SaveCreationAsXMLToDiskCoroutine(int creationId, string creationXML)
	{
		yield return null;

		if (!IsCreationDirectoryExisting(creationId))
		{
			CreateDirectoryForCreation(creationId);
		}

		string creationXMLFilePath = GetCreationXMLFilePath(creationId);
		File.WriteAllText(creationXMLFilePath, creationXML);

		Destroy(gameObject);
		yield break;
	}

	/// <summary>
	/// Saves an app thumbnail texture file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	private IEnumerator SaveCreationThumbnailToDiskCoroutine(int creationId, Texture2D texture2D)
	{
		yield return null;

		string creationThumbnailFilePath = GetCreationThumbnailFilePath(creationId);

		// if there is a texture to save (it can be null to delete an existing save)
		if (texture2D != null)
		{
			if (!IsCreationDirectoryExisting(creationId))
			{
				CreateDirectoryForCreation(creationId);
			}

			File.WriteAllBytes(creationThumbnailFilePath, texture2D.EncodeToPNG());
			texture2D = null;
		}
		// if there is no texture to save, but a save already exists
		else if (File.Exists(creationThumbnailFilePath))
		{
			File.Delete(creationThumbnailFilePath);
		}
		
		Destroy(gameObject);
		yield break;
	}

	/// <summary>
	/// Saves an app background texture file to the device hard-drive, in an asynchronous mode coroutine.
	/// </summary>
	private IEnumerator SaveCreationBackgroundToDiskCoroutine(int creationId, Texture2D texture2D)
	{
		yield return null;

		string creationBkgFilePath = GetCreationBackgroundFilePath(creationId);

		// if there is a texture to save (it can be null to delete an existing save)
		if (texture2D != null)
		{
			if (!IsCreationDirectoryExisting(creationId))
			{
				CreateDirectoryForCreation(creationId);
			}

			File.WriteAllBytes(creationBkgFilePath, texture2D.EncodeToPNG());
			texture2D = null;
		}
		// if there is no texture to save, but a save already exists
		else if (File.Exists(creationBkgFilePath))
		{
			File.Delete(creationBkgFilePath);
		}
		
		Destroy(gameObject);
		yield break;
	}
}
