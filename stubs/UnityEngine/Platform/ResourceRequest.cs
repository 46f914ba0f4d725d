// Stand-in for UnityEngine.ResourceRequest (Unity engine, not available here): a load that is done at once.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        private readonly Object m_Asset;

        internal ResourceRequest(Object asset)
        {
            m_Asset = asset;
            SetDone();
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
