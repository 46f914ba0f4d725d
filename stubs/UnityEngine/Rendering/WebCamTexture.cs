// Stand-in for UnityEngine.WebCamTexture (Unity engine, not available here): one stand-in rear camera whose
// frames are blank (opaque black) at the requested size while it plays.
namespace UnityEngine
{
    /// <summary>
    /// didUpdateThisFrame stays true while the texture plays, where Unity gives true only on frames
    /// that bring a new camera image.
    /// </summary>
    public class WebCamTexture : Texture
    {
        private const int DEFAULT_WIDTH = 640;
        private const int DEFAULT_HEIGHT = 480;
        private const int IDLE_SIZE = 16;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
            Blank(IDLE_SIZE, IDLE_SIZE);
        }

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice("StandIn Camera", false) }; }
        }

        public string deviceName { get; set; }

        public int requestedWidth { get; set; }

        public int requestedHeight { get; set; }

        public float requestedFPS { get; set; }

        public bool isPlaying { get; private set; }

        public bool didUpdateThisFrame
        {
            get { return isPlaying; }
        }

        /// <summary>
        /// Rotation and mirroring are fixed at zero and false here, while Unity reports them from
        /// the camera device.
        /// </summary>
        public int videoRotationAngle
        {
            get { return 0; }
        }

        public bool videoVerticallyMirrored
        {
            get { return false; }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                Blank(requestedWidth > 0 ? requestedWidth : DEFAULT_WIDTH, requestedHeight > 0 ? requestedHeight : DEFAULT_HEIGHT);
            }
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color[] GetPixels()
        {
            return ReadBlock(0, 0, m_Width, m_Height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return ReadBlock(x, y, blockWidth, blockHeight);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        private void Blank(int frameWidth, int frameHeight)
        {
            Allocate(frameWidth, frameHeight);
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = new Color32(0, 0, 0, 255);
            }
        }
    }
}
