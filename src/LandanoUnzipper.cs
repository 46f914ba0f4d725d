/*
 * Extracts a zip archive into a sibling folder named after the archive, inside a coroutine. The
 * coroutine yields once per entry and again every few buffer reads, so large archives don't stall
 * a frame. A lazily created singleton that persists across scenes owns the coroutine. Unzip starts
 * it. After all entries are written, the stream is closed, any __MACOSX folder is deleted, the
 * archive itself is deleted, and onUnzipComplete receives the archive path and the caller's id.
 * Entries outside the target folder, entries under dot-prefixed folders and directory entries
 * produce no files.
 */
using UnityEngine;
using System;
using System.IO;
using TelraTia.Extensions;
using Debug = UnityEngine.Debug;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// This is experimental.  It is setup to be able to handle a large file compressed
/// and extract without crashing (due to memory) or lagging (due to storage meduim speed of reading/writing).
/// It works by using coroutines and buffers
/// </summary>
public sealed class LandanoUnzipper : MonoBehaviour
{
    // Fields
    // -------------------------------------------
    private static       LandanoUnzipper  m_Instance                        = null;
    /// <summary>
    /// This value is read when each file entry begins, so a change through BufferSize takes effect
    /// from the next entry.
    /// </summary>
    private              int            m_DataWriteBufferSize             = 4096;
    private              int            m_NumTimesToWriteBeforeYielding   = 4;

    // Delegates
    // ------------------------------------------
    public static event System.Action<string, string> onUnzipComplete;

    // Properties
    // ------------------------------------------
    public static LandanoUnzipper Instance
    {
        get
        {
            // The first access with no live instance creates a GameObject. Its Awake then
            // registers it and marks it to survive scene loads.
            if (m_Instance == null)
            {
                GameObject go   = new GameObject (typeof(LandanoUnzipper).Name);
                m_Instance      = go.AddComponent <LandanoUnzipper>();
            }
            return m_Instance;
        }
    }

    public int BufferSize
    {
        get { return m_DataWriteBufferSize; }
        set { m_DataWriteBufferSize = value; }
    }

    public int NumTimesToWriteBeforeYielding
    {
        get { return m_NumTimesToWriteBeforeYielding; }
        set { m_NumTimesToWriteBeforeYielding = value; }
    }

    // Unity Methods
    // -------------------------------------------
    private void Awake ()
    {
        if (m_Instance != null)
        {
            // A second instance only logs and stays unregistered, so Instance keeps returning the
            // first one.
            Debug.Log ("-- Cannot create more than 1 instance of LandanoUnzipper");
            return;
        }

        m_Instance = this;
        DontDestroyOnLoad (this);
    }

    private void OnDestroy ()
    {
        // cancel all coroutines
        StopAllCoroutines ();

        if (m_Instance != this)
        {
            return;
        }

        // remove any binded actions
        onUnzipComplete     = null;

        m_Instance          = null;
    }

    // Public Methods
    // -------------------------------------------
    /// <summary>
    /// Unzip the specified filePath.  This will unzip the file into a folder named after it
    /// in the same directory as the archive
    /// </summary>
    /// <param name="filePath">File path.</param>
    /// <param name="id"></param>
    public void Unzip (string filePath, string id)
    {
        this.StartStoppableCoroutine (UnzipCoroutine (filePath, id), false);
    }

    /// <summary>
    /// Determines whether the specified file is a zip file.
    /// </summary>
    /// <returns><c>true</c> if the specified file is a zip file; otherwise, <c>false</c>.</returns>
    /// <param name="filePath">File path.</param>
    public bool IsZipFile (string filePath)
    {
        bool isZip          = false;
        FileStream file     = File.OpenRead (filePath);
        byte[] typeBuffer   = new byte [2];

        // Files shorter than two bytes count as not zip. Otherwise the check passes when the first
        // two bytes are 'P' and 'K', which is how zip local headers begin.
        if (file.Read (typeBuffer, 0, 2) == 2)
        {
            if (typeBuffer [0] == 'P' && typeBuffer [1] == 'K')
            {
                isZip = true;
            }
        }
        file.Close ();
        file.Dispose ();
        file = null;
        return isZip;
    }

    ///<summary>
    ///Extracts to streamwriter
    ///</summary>
    private System.Collections.IEnumerator UnzipCoroutine (string filePath, string id)
    {
        // get zip file info
        string zipFileName          = Path.GetFileNameWithoutExtension (filePath);
        FileInfo zipFileInfo        = new FileInfo (filePath);
        string targetDirectoryPath  = Path.Combine (zipFileInfo.Directory.FullName, zipFileName);

        // make directory if it doesn't already exist
        if (!string.IsNullOrEmpty (targetDirectoryPath) && !Directory.Exists (targetDirectoryPath))
        {
            Directory.CreateDirectory (targetDirectoryPath);
        }

        // decompress
        FileStream fileStream   = new FileStream (filePath, FileMode.Open);
        using (ZipInputStream decompressor = new ZipInputStream (fileStream))
        {
            // extract files
            ZipEntry entry;
            while ((entry = decompressor.GetNextEntry ()) != null)
            {
                // Yielding before each entry spreads the work of even tiny entries across frames.
                yield return null;
                string entryName = entry.Name;
                if (entryName.StartsWith (zipFileName + "/"))
                {
                    // A top-level folder named like the archive is stripped, which avoids a
                    // doubled folder: for pack.zip, "pack/img/a.png" becomes "img/a.png".
                    entryName = entryName.Remove (0, zipFileName.Length+1);
                }

                string newFilePath      = Path.Combine (targetDirectoryPath, entryName);

                // skip entries that would land outside the target directory
                if (!IsInsideDirectory (newFilePath, targetDirectoryPath))
                {
                    continue;
                }

                string directoryPath    = Path.GetDirectoryName (newFilePath);

                // skip entries inside hidden folders
                if (ContainsHiddenFolders (directoryPath))
                {
                    continue;
                }

                // create directories
                if (!string.IsNullOrEmpty (directoryPath) && !Directory.Exists (directoryPath))
                {
                    Directory.CreateDirectory (directoryPath);
                }

                // write files
                if (entry.IsDirectory)
                {
                    continue;
                }

                // A fresh buffer is allocated for each file entry.
                byte[] dataBuffer   = new byte [m_DataWriteBufferSize];
                using (FileStream streamWriter = File.Create (newFilePath))
                {
                    int bytesRead;
                    int numTimesToWrite = m_NumTimesToWriteBeforeYielding;
                    while ((bytesRead = decompressor.Read (dataBuffer, 0, dataBuffer.Length)) > 0)
                    {
                        // The counter starts at N and drops on every read, and a yield happens
                        // when it goes below zero. With N=4, the yield comes on the 5th read,
                        // before that chunk is written, so each frame writes at most 5 chunks
                        // (5*4096 = 20480 bytes by default).
                        if (--numTimesToWrite < 0)
                        {
                            numTimesToWrite = m_NumTimesToWriteBeforeYielding;
                            yield return null;
                        }

                        streamWriter.Write (dataBuffer, 0, bytesRead);
                    }
                }
            }
        }
        fileStream.Close ();
        fileStream.Dispose ();
        fileStream = null;

        RemoveGarbageFolders (targetDirectoryPath);
        OnUnzipComplete (filePath, id);
    }

    private void RemoveGarbageFolders (string directoryPath)
    {
        string mac_osx_path = Path.Combine (directoryPath, "__MACOSX");
        if (Directory.Exists (mac_osx_path))
        {
            Directory.Delete (mac_osx_path, true);
        }
    }

    private bool IsInsideDirectory (string path, string baseDirectory)
    {
        // Adding a trailing separator keeps a sibling folder that shares a prefix from matching:
        // for the base "/data/pack", the string "/data/pack2/a" fails against "/data/pack/". Paths
        // with ".." are resolved first.
        string basePath = Path.GetFullPath (baseDirectory).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath (path).StartsWith (basePath, StringComparison.Ordinal);
    }

    private bool ContainsHiddenFolders (string directoryPath)
    {
        bool isHidden       = false;
        // The whole absolute directory path is checked, including the folders above the target,
        // and it is split only on the platform separator.
        string[] pathParts = directoryPath.Split (new char[]{Path.DirectorySeparatorChar});
        for (int i=0; i<pathParts.Length; i++)
        {
            if (pathParts [i].StartsWith ("."))
            {
                isHidden = true;
                break;
            }
        }
        return isHidden;
    }

    private void OnUnzipComplete (string filePath, string id)
    {
        // delete zip file
        File.Delete (filePath);
        if (onUnzipComplete != null)
        {
            onUnzipComplete.Invoke (filePath, id);
        }
    }
}
