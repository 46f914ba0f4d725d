// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer (Unity engine, not available here).
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
