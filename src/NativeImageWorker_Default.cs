/// <summary>
/// Has the same static members as the Android worker, but each one does nothing and
/// GetPhotoGalleryPath returns null.
/// </summary>
public class NativeImageWorker_Default
{
    public static void Init(string gameObjectName)
    {
    }

    public static void Destroy()
    {
    }

    public static string GetPhotoGalleryPath() { return null; }
    public static void ScanImage(string path){}
    public static void SaveImageToLibrary(string path){}
}
