// Stand-in for UnityEngine.Screen (Unity engine, not available here): 1024x768 by default, resized by the host
// through StandInEngine.SetScreenSize; orientation settings are kept and change nothing.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 160f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }
    }
}
