/*
 * Persists one gallery photo as a pair of PNG files, a thumbnail and a high-resolution copy, in a
 * Gallery folder under the persistent data path. Both files are named by the item's index, and
 * that index is the only key. Changing ItemIndex renames both files, DeleteItem removes both, and
 * the constructor that takes a texture writes them. The thumbnail is held in memory only lazily:
 * it is written, then destroyed, and reloaded from disk the first time Thumbnail is read. All disk
 * work goes through ImageFileManager's static helpers.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;


public class GalleryItemData
{
    /// <summary>
    /// {0} is the item index, so index 4 maps to Thumbnail_4.png.
    /// </summary>
    private const string THUMBNAIL_FILE_PATH = "Thumbnail_{0}.png";
    private int m_ItemIndex;
    private Texture2D m_Thumbnail;

    public const string HIGH_RES_PHOTO_KEY = "HIGH_RES_PHOTO_KEY";
    private const string HIGH_RES_FILE_PATH = "HighRes_{0}.png";

    readonly private string GALLERY_PATH = Path.Combine(Application.persistentDataPath, "Gallery");

    /// <summary>
    /// Writes the thumbnail through the private setter, then PostInit writes the high-resolution
    /// copy if parameters holds one; parameters must not be null.
    /// </summary>
    public GalleryItemData(int itemIndex, Texture2D thumbnail, Dictionary<string, object> parameters)
    {
        m_ItemIndex = itemIndex;
        Thumbnail = thumbnail;

        PostInit(parameters);
    }

    /// <summary>
    /// Refers to files already on disk; nothing is written or loaded until Thumbnail is read.
    /// </summary>
    public GalleryItemData(int itemIndex)
    {
        m_ItemIndex = itemIndex;
        m_Thumbnail = null;
    }

    public int ItemIndex
    {
        get { return m_ItemIndex; }
        set
        {
            if (m_ItemIndex != value)
            {
                // Files are renamed before the field changes so the old names can still be built;
                // File.Move throws if a file for the new index already exists, so the target index
                // must be free.
                RenameItem(m_ItemIndex, value);
                m_ItemIndex = value;
            }
        }
    }

    public Texture2D Thumbnail
    {
        get {
            if (m_Thumbnail == null)
            {
                LoadThumbnail();
            }

            return m_Thumbnail;

        }

        // The given texture is saved, then destroyed by CleanThumbnail, so the caller must not
        // keep using it; the next read reloads it from disk.
        private set
        {
            m_Thumbnail = value;
            SaveThumbnail();
            CleanThumbnail();
        }
    }

    ~GalleryItemData()
    {
    }

    /// <summary>
    /// Checks only the thumbnail file, not the high-resolution one.
    /// </summary>
    public bool Exist()
    {
        string path = Path.Combine(GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, m_ItemIndex));
        return File.Exists(path);
    }

    /// <summary>
    /// Returns false when no thumbnail file exists for the index; reload destroys the held texture
    /// first so it is not leaked.
    /// </summary>
    public bool LoadThumbnail(bool reload = false)
    {
        if (m_Thumbnail == null || reload)
        {
            CleanThumbnail();
            m_Thumbnail = ImageFileManager.LoadTextureFromDisk(GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, m_ItemIndex));
        }

        return m_Thumbnail != null;
    }

    public void DeleteItem()
    {
        CleanThumbnail();
        ImageFileManager.DeleteFileFromDisk(GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, m_ItemIndex));

        PostDeleteItem();
    }

    public void CleanItem()
    {
        CleanThumbnail();

        PostCleanItem();
    }

    private void SaveThumbnail()
    {
        if (m_Thumbnail != null)
        {
            ImageFileManager.SaveTextureToDisk(GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, m_ItemIndex), m_Thumbnail);
        }
    }

    private void CleanThumbnail()
    {
        if (m_Thumbnail != null)
        {
            GameObject.DestroyImmediate(m_Thumbnail);
            m_Thumbnail = null;
        }
    }

    private void RenameItem(int oldItemIndex, int newItemIndex)
    {
        ImageFileManager.RenameFileFromDisk(
            GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, oldItemIndex),
            GALLERY_PATH, string.Format(THUMBNAIL_FILE_PATH, newItemIndex));

        PostRenameItem(oldItemIndex, newItemIndex);
    }

    private void PostInit(Dictionary<string, object> parameters)
    {
        if (parameters.ContainsKey(HIGH_RES_PHOTO_KEY))
        {
            Texture2D photoHighRes = parameters[HIGH_RES_PHOTO_KEY] as Texture2D;
            ImageFileManager.SaveTextureToDisk(GALLERY_PATH, string.Format(HIGH_RES_FILE_PATH, m_ItemIndex), photoHighRes);
        }
    }

    private void PostDeleteItem()
    {
        ImageFileManager.DeleteFileFromDisk(GALLERY_PATH, string.Format(HIGH_RES_FILE_PATH, m_ItemIndex));
    }

    private void PostRenameItem(int oldItemIndex, int newItemIndex)
    {
        ImageFileManager.RenameFileFromDisk(
            GALLERY_PATH, string.Format(HIGH_RES_FILE_PATH, oldItemIndex),
            GALLERY_PATH, string.Format(HIGH_RES_FILE_PATH, newItemIndex));
    }

    private void PostCleanItem()
    {

    }

    /// <summary>
    /// Loads a new texture on every call, or null if the file is missing; the caller owns it and
    /// must destroy it.
    /// </summary>
    public Texture2D GetHighResPhoto()
    {
        return ImageFileManager.LoadTextureFromDisk(GALLERY_PATH, string.Format(HIGH_RES_FILE_PATH, m_ItemIndex));
    }
}
