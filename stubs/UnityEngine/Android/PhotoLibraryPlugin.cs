// Stand-in for the native photo library plugins (com.NativeImage.NativeImageManager, com.Sharing.SharingManager; not
// available here): the device's photo gallery is the folder Pictures under the data folder. Saving an image copies it
// there; scanning one adds a file already there. The plugin that has a result callback tells the object given to
// InitCallback "SUCCESS" or "FAILURE". Email and Facebook are not on this device.
using System.IO;

namespace UnityEngine
{
    internal class PhotoLibraryPlugin : AndroidPlugin
    {
        private readonly string m_ResultCallback;
        private string m_ObjectName;

        internal PhotoLibraryPlugin(string resultCallback)
        {
            m_ResultCallback = resultCallback;
        }

        internal static string GalleryPath
        {
            get { return Directory.CreateDirectory(Path.Combine(StandInEngine.DataFolder, "Pictures")).FullName; }
        }

        internal override object Call(string method, object[] args)
        {
            switch (method)
            {
                case "InitCallback":
                    m_ObjectName = (string)args[0];
                    break;
                case "GetPhotoGalleryPath":
                    return GalleryPath;
                case "ScanImage":
                    Answer(File.Exists((string)args[0]));
                    break;
                case "SavePhotoToLibrary":
                case "SaveImageToLibrary":
                    string path = (string)args[0];
                    if (File.Exists(path))
                    {
                        File.Copy(path, Path.Combine(GalleryPath, Path.GetFileName(path)), true);
                    }
                    Answer(File.Exists(path));
                    break;
            }
            return null;
        }

        private void Answer(bool saved)
        {
            if (m_ResultCallback != null && m_ObjectName != null)
            {
                UnitySendMessage(m_ObjectName, m_ResultCallback, saved ? "SUCCESS" : "FAILURE");
            }
        }
    }
}
