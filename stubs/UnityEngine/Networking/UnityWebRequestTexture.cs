// Stand-in for UnityEngine.Networking.UnityWebRequestTexture (Unity engine, not available here).
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture());
        }
    }
}
