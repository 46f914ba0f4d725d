// Stand-in for UnityEngine.AndroidJavaClass (Unity engine, not available here): a Java class handle; its static calls
// reach the class's plugin stand-in (AndroidPlugin) when there is one, else answer default values.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
