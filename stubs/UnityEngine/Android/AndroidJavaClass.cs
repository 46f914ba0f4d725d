// Stand-in for UnityEngine.AndroidJavaClass (Unity engine, not available here): an inert Java class handle.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
