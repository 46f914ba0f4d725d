/*
 * Finds Android expansion (OBB) files and starts the native downloader activity when the main file
 * is missing, from a Unity component that persists across scene loads. Init must run before any
 * path lookup, because it creates the Android Environment class that GetExpansionFilePath calls.
 * The path methods read the package name and version code once through PopulateOBBData and build
 * file names under external storage. DownloadOBB reports success at once if the main file exists;
 * results otherwise come back through DownloadCompleted and DownloadFailed, which forward to the
 * public delegates.
 */
using UnityEngine;
using System;
using System.IO;

public class OBBDownloader : MonoBehaviour
{
    const string ENVIRONMENT_MEDIA_MOUNTED = "mounted";

    public delegate void DownloadFailedDelegate( string reason );
    public delegate void DownloadSuccessDelegate();

    public DownloadSuccessDelegate m_DownloadSucceeded;
    public DownloadFailedDelegate m_DownloadFailed;

    static bool m_Initialized = false;
    static AndroidJavaClass m_AndroidEnvironment = null;

    string m_OBBPackage;
    /// <summary>
    /// Zero means the package data has not been read yet, and PopulateOBBData uses it as its only
    /// cache check.
    /// </summary>
    int m_OBBVersion = 0;

    static OBBDownloader m_Instance;

    public static OBBDownloader Instance 
    { 
        get
        {
            // AddComponent runs Awake at once, so m_Instance is already set when the getter
            // returns.
            if ( m_Instance == null )
            {
                GameObject go = new GameObject( "OBBDownloader" );   
                go.AddComponent<OBBDownloader>();
            }
            return m_Instance;
        }
    }

    public static bool IsInstanceNull { get { return m_Instance == null; } }

    /// <summary>
    /// The declaration order sets the numeric codes 0 to 3 that DownloadFailed maps back to names.
    /// </summary>
    public enum eDOWNLOADFAILEDREASON
    {
        CANCELED,
        UNKNOWN,
        FETCHING_URL,
        UNLICENSED
    }

    void Awake()
    {
        // Any later OBBDownloader component replaces this static reference.
        m_Instance = this;
        DontDestroyOnLoad( m_Instance.gameObject );
    }

    public void Init( string base64EncodedPublicKey )
    {
        AndroidJavaClass OBBDownloader = new AndroidJavaClass( "com.unity3d.plugin.downloader.UnityDownloaderActivity" );
        // The name passed here matches the GameObject name that Instance creates.
        OBBDownloader.CallStatic( "InitializeCallBackObject", "OBBDownloader" );
        OBBDownloader.Dispose();

        m_AndroidEnvironment = new AndroidJavaClass( "android.os.Environment" );

        using( AndroidJavaClass OBBService = new AndroidJavaClass( "com.unity3d.plugin.downloader.UnityDownloaderService" ) )
        {
            OBBService.SetStatic<string>( "BASE64_PUBLIC_KEY", base64EncodedPublicKey );
            OBBService.SetStatic<byte[]>( "SALT", new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 } );
        }

        m_Initialized = true;
    }

    public static bool IsInitialized { get { return m_Initialized; } }

    public string GetExpansionFilePath()
    {
        PopulateOBBData();
        
        // A null result means external storage is not mounted, and both OBB path methods pass it
        // on as null.
        if ( m_AndroidEnvironment.CallStatic<string>( "getExternalStorageState" ) != ENVIRONMENT_MEDIA_MOUNTED )
        {
            return null;
        }

        using( var externalStorageDirectory = m_AndroidEnvironment.CallStatic<AndroidJavaObject>( "getExternalStorageDirectory" ) )
        {
            string full_external_storage_path = externalStorageDirectory.Call<string>( "getPath" );
            // For example, storage path /storage/emulated/0 and package com.example.game give
            // /storage/emulated/0/Android/obb/com.example.game.
            return string.Format( "{0}/{1}/{2}", full_external_storage_path, "Android/obb", m_OBBPackage );
        }
    }

    public string GetMainOBBPath()
    {
        string expansionFilePath = GetExpansionFilePath();

        PopulateOBBData();

        if ( expansionFilePath == null )
        {
            return null;
        }

        // For example, version code 12 gives <dir>/main.12.com.example.game.obb; a missing file
        // returns null, not the path.
        string mainOBBPath = string.Format( "{0}/main.{1}.{2}.obb", expansionFilePath, m_OBBVersion, m_OBBPackage );

        if ( !File.Exists( mainOBBPath ) )
        {
            return null;
        }
        
        return mainOBBPath;
    }

    /// <summary>
    /// The caller supplies the directory, normally from GetExpansionFilePath, so a null there
    /// yields null here too.
    /// </summary>
    public string GetPatchOBBPath( string expansionFilePath )
    {
        PopulateOBBData();

        if ( expansionFilePath == null )
        {
            return null;
        }

        string patchOBBPath = string.Format( "{0}/patch.{1}.{2}.obb", expansionFilePath, m_OBBVersion, m_OBBPackage );

        if ( !File.Exists( patchOBBPath ) )
        {
            return null;
        }

        return patchOBBPath;
    }

    public void DownloadOBB()
    {
        // An existing main file counts as a finished download, and no activity is started.
        if ( !string.IsNullOrEmpty( GetMainOBBPath() ) )
        {
            DownloadCompleted();
        }
        else
        {
            using( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
                AndroidJavaClass downloaderActivity = new AndroidJavaClass ("com.unity3d.plugin.downloader.UnityDownloaderActivity" );
                AndroidJavaObject intent = new AndroidJavaObject( "android.content.Intent", currentActivity, downloaderActivity );
                // This is the value of Android's Intent.FLAG_ACTIVITY_NO_ANIMATION.
                int FLAG_ACTIVITY_NO_ANIMATION = 0x10000;
                intent.Call<AndroidJavaObject>( "addFlags", FLAG_ACTIVITY_NO_ANIMATION ).Dispose();
                AndroidJavaObject activityClass = currentActivity.Call<AndroidJavaObject>("getClass");
                // The downloader activity receives the current activity's class name under the
                // extra key "unityplayer.Activity".
                intent.Call<AndroidJavaObject>( "putExtra", "unityplayer.Activity", activityClass.Call<string>("getName") ).Dispose();
                currentActivity.Call( "startActivity", intent );
                // A pending Java exception is logged, printed and cleared so it does not stay
                // pending on the JNI thread.
                if ( AndroidJNI.ExceptionOccurred() != IntPtr.Zero )
                {
                    Debug.LogError( "Exception occurred while attempting to start DownloaderActivity - is the AndroidManifest.xml incorrect?" );
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                activityClass.Dispose();
                intent.Dispose();
                downloaderActivity.Dispose();
                currentActivity.Dispose();
            }
        }

    }

    void PopulateOBBData()
    {
        if ( m_OBBVersion != 0 )
        {
            return;
        }

        using( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
            m_OBBPackage = currentActivity.Call<string>( "getPackageName" );

            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>( "getPackageManager" );
            // Flags of 0 request only the basic PackageInfo, which already includes versionCode.
            AndroidJavaObject packageInfo =  packageManager.Call<AndroidJavaObject>( "getPackageInfo", m_OBBPackage, 0 );
            m_OBBVersion = packageInfo.Get<int>("versionCode");
        }
    }

    void DownloadCompleted()
    {
        if ( m_DownloadSucceeded != null )
        {
            m_DownloadSucceeded();
        }
    }

    void DownloadFailed( string reason )
    {
        if ( m_DownloadFailed != null )
        {
            // The native reason is a numeric string, so "3" becomes "UNLICENSED". A non-numeric
            // string makes Convert.ToInt32 throw, and a number outside 0 to 3 gives a null name.
            m_DownloadFailed( Enum.GetName( typeof( eDOWNLOADFAILEDREASON ), Convert.ToInt32( reason ) ) );
        }
    }
}
