// Stand-in for UnityEngine.AndroidJavaObject (Unity engine, not available here): there is no Java VM. A call on one
// of the native plugins the game uses goes to that plugin's stand-in (AndroidPlugin, found by the Java class name);
// every other call does nothing and answers default(T) (an inert AndroidJavaObject when one is asked for); nothing
// throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly AndroidPlugin m_Plugin;

        internal AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Plugin = AndroidPlugin.Find(className);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(Invoke(methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(Invoke(methodName, args));
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return Answer<FieldType>(null);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(null);
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }

        private object Invoke(string methodName, object[] args)
        {
            return m_Plugin == null ? null : m_Plugin.Call(methodName, args);
        }

        private static T Answer<T>(object value)
        {
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject();
            }
            return default(T);
        }
    }
}
