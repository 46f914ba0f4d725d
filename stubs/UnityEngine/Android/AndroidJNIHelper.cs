// Stand-in for UnityEngine.AndroidJNIHelper (Unity engine, not available here): no Java VM, so no arrays to convert.
using System;

namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
        {
            return default(ArrayType);
        }
    }
}
