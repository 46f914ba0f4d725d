// Stand-in for UnityEngine.AndroidJNI (Unity engine, not available here): no Java VM; frames and exception checks
// answer as if nothing happened.
using System;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int PushLocalFrame(int capacity)
        {
            return 0;
        }

        public static IntPtr PopLocalFrame(IntPtr ptr)
        {
            return IntPtr.Zero;
        }

        public static IntPtr ExceptionOccurred()
        {
            return IntPtr.Zero;
        }

        public static void ExceptionDescribe()
        {
        }

        public static void ExceptionClear()
        {
        }
    }
}
