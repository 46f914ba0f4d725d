// Stand-in for UnityEngine.WebCamDevice (Unity engine, not available here): a camera's name and facing.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        internal WebCamDevice(string name, bool isFrontFacing)
        {
            this.name = name;
            this.isFrontFacing = isFrontFacing;
        }

        public string name { get; }

        public bool isFrontFacing { get; }
    }
}
