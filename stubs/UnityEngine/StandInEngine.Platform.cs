// Stand-in engine host API (not part of Unity) for helper "platform": feeding input, screen, network state and
// reading what the game asked of the device. Only the host program and tests call these.
namespace UnityEngine
{
    public static partial class StandInEngine
    {
        public static void FeedTouch(int fingerId, TouchPhase phase, Vector2 position, int tapCount = 1)
        {
            Input.FeedTouch(fingerId, phase, position, tapCount);
        }

        public static void FeedMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void FeedMouse(Vector3 position, int button, bool pressed)
        {
            Input.mousePosition = position;
            Input.FeedMouseButton(button, pressed);
        }

        public static void FeedKey(KeyCode key)
        {
            Input.FeedKeyDown(key);
        }

        public static void SetDeviceOrientation(DeviceOrientation orientation)
        {
            Input.deviceOrientation = orientation;
        }

        public static void InputFrameEnd()
        {
            Input.FrameEnd();
        }

        public static void SetScreenSize(int width, int height, float dpi = 160f)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }

        public static void SetInternetReachability(NetworkReachability reachability)
        {
            Application.internetReachability = reachability;
            AndroidPlugin.Reachability.ReachabilityChanged();
        }

        // The more-apps page's user taps its link whose address holds the text; false if the shown page has none.
        public static bool TapMoreAppsLink(string text)
        {
            return AndroidPlugin.MoreApps.TapLink(text);
        }

        public static void SetSystemLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }

        // An asset that is no file, such as a prefab that a test builds as the project's assets would hold it.
        public static void AddAsset(string path, Object asset)
        {
            Resources.Add(path, asset);
        }

        public static void RefreshResources()
        {
            Resources.Refresh();
        }

        public static bool QuitRequested
        {
            get { return Application.QuitRequested; }
            set { Application.QuitRequested = value; }
        }

        public static string LastOpenedUrl
        {
            get { return Application.LastOpenedUrl; }
        }
    }
}
