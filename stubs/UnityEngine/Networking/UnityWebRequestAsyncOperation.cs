// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine, not available here): done when
// its request has completed (coroutines poll isDone each frame).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }

        public override float progress
        {
            get { return webRequest.isDone ? 1f : 0f; }
        }
    }
}
