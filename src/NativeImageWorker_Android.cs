/*
 * Wraps static calls into a Java class for image work on Android, creating the AndroidJavaClass
 * handle on first use and caching it in a static field. Init passes the receiving GameObject name
 * to the Java side. Destroy drops the cached handle, so the next call builds a fresh one.
 */
using UnityEngine;

public class NativeImageWorker_Android
{
    static AndroidJavaClass m_AndroidJavaClass = null;

    public static void Init(string gameObjectName)
    {
        NativeImageWorker_Android.GetAndroidJavaClass().CallStatic("InitCallback", gameObjectName);
    }

    public static void Destroy()
    {
        m_AndroidJavaClass = null;
    }

    public static string GetPhotoGalleryPath()
    {
        return NativeImageWorker_Android.GetAndroidJavaClass().CallStatic<string>("GetPhotoGalleryPath");
    }

    public static void ScanImage(string path)
    {
        NativeImageWorker_Android.GetAndroidJavaClass().CallStatic("ScanImage",path);
    }

    public static void SaveImageToLibrary(string path)
    {
        NativeImageWorker_Android.GetAndroidJavaClass().CallStatic("SavePhotoToLibrary", path);
    }

    /// <summary>
    /// Lazy creation lets any public method be called first, Init included, without a separate
    /// setup step.
    /// </summary>
    private static AndroidJavaClass GetAndroidJavaClass()
    {
        if ( m_AndroidJavaClass == null)
        {
            m_AndroidJavaClass = new AndroidJavaClass("com.NativeImage.NativeImageManager");
        }
        
        return m_AndroidJavaClass;
    }
}
