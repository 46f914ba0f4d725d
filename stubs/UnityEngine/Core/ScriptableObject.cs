// Stand-in for UnityEngine.ScriptableObject (Unity engine, not available here): CreateInstance runs Awake and
// OnEnable; Destroy runs OnDisable and OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className, false))
                .FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            return type == null ? null : CreateInstance(type);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        // Used by the stand-in's Resources: the serialized fields are filled before Awake and OnEnable run.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> beforeAwake)
        {
            if (type.IsAbstract)
            {
                Debug.LogError("Instance of " + type.Name + " couldn't be created because it is abstract.");
                return null;
            }
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            if (beforeAwake != null)
            {
                beforeAwake(instance);
            }
            instance.Wake();
            return instance;
        }

        internal void Wake()
        {
            s_All.Add(this);
            CallMessage("Awake");
            CallMessage("OnEnable");
        }

        private void CallMessage(string name)
        {
            System.Reflection.MethodInfo method = Messages.Find(GetType(), name, 0);
            if (method != null)
            {
                Messages.Call(this, method);
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            CallMessage("OnDisable");
            CallMessage("OnDestroy");
            s_All.Remove(this);
            base.DestroyNow();
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
