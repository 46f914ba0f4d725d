// Stand-in for UnityEngine.Application (Unity engine, not available here): an Android player whose folders lie
// under StandInEngine.DataFolder; OpenURL logs and Quit raises a flag the host reads.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// Always true here, whereas Unity's genuine returns false when the application was altered
        /// after it was built.
        /// </summary>
        public static bool genuine
        {
            get { return true; }
        }

        public static bool genuineCheckAvailable
        {
            get { return true; }
        }

        public static string identifier { get; internal set; } = "com.example.nailsalon";

        public static string version { get; internal set; } = "1.0.0";

        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string dataPath
        {
            get { return Path.GetDirectoryName(Path.GetFullPath(StandInEngine.AssetRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)); }
        }

        public static string persistentDataPath
        {
            get { return Folder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        internal static bool QuitRequested { get; set; }

        internal static string LastOpenedUrl { get; set; }

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            System.Console.WriteLine("[Application.OpenURL] " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(Path.GetFullPath(StandInEngine.DataFolder), name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
