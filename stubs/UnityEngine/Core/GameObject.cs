// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, activation with the
// Awake/OnEnable/OnDisable lifecycle, layer, tag, Find, SendMessage and BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal Scene m_Scene;
        private bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Scene = SceneManager.GetActiveScene();
            bool isRect = components.Contains(typeof(RectTransform));
            m_Transform = (Transform)AddComponentInternal(isRect ? typeof(RectTransform) : typeof(Transform), false);
            s_All.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept in this stub, while Unity accepts only layers 0 to 31 and logs an error
        /// for others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene
        {
            get { return m_Scene; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        [Obsolete("Use activeSelf, activeInHierarchy or SetActive")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        /// <summary>
        /// A plain string comparison in this stub, while Unity also logs an error when the tag is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                Lifecycle.HierarchyActivationChanged(this, isActive);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            m_ActiveSelf = value;
        }

        [Obsolete("Use SetActive")]
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.SetActiveRecursively(state);
            }
            SetActive(state);
        }

        internal void MoveToScene(Scene scene)
        {
            m_Scene = scene;
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.MoveToScene(scene);
            }
        }

        // Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                m_Transform = m_Transform.ReplaceWithRectTransform();
                return m_Transform;
            }
            // Only RequireComponent is honoured here: DisallowMultipleComponent is not checked, so
            // a second copy is added where Unity refuses it.
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type requiredType in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (requiredType != null && GetComponent(requiredType) == null)
                    {
                        AddComponent(requiredType);
                    }
                }
            }
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool runLifecycle)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            component.OnAttached();
            if (runLifecycle && activeInHierarchy)
            {
                Lifecycle.Activate(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (!IsNull(component) && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component component in m_Components)
            {
                if (!IsNull(component) && component.GetType().Name == type)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object && IsNull(component as Object));
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentsInParent(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            for (Transform current = m_Transform; current != null; current = current.m_Parent)
            {
                if (includeInactive || current.gameObject.activeInHierarchy)
                {
                    found.AddRange(current.gameObject.GetComponents(type));
                }
            }
            return found.ToArray();
        }

        // Messages

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in m_Components.ToArray())
            {
                if (component is MonoBehaviour && !IsNull(component))
                {
                    received |= Messages.Send(component, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The options argument is ignored in this stub, so no error is logged when nothing
        /// receives the message, unlike Unity with RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform current = m_Transform; current != null; current = current.m_Parent)
            {
                current.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>
        /// The options argument is ignored in this stub, so no error is logged when nothing
        /// receives the message, unlike Unity with RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Finding

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in s_All.Where(g => g.activeInHierarchy && g.m_Transform.m_Parent == null && g.name == parts[0]))
                {
                    Transform found = root.m_Transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return s_All.FirstOrDefault(g => !IsNull(g) && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.Where(g => !IsNull(g) && g.activeInHierarchy && g.tag == tag).ToArray();
        }

        // Destruction

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Lifecycle.HierarchyActivationChanged(this, false);
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in m_Components.ToArray())
            {
                Lifecycle.Destroyed(component);
            }
            if (m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            s_All.Remove(this);
            base.DestroyNow();
        }
    }
}
