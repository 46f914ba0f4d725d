// Part of the UnityEngine stand-in: the order of a component's life (Awake, OnEnable, Start, OnDisable,
// OnDestroy) as the Unity engine calls it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();

        // The component's GameObject is (or became) active in the hierarchy.
        internal static void Activate(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            if (!behaviour.m_AwakeCalled)
            {
                behaviour.m_AwakeCalled = true;
                s_Behaviours.Add(behaviour);
                Messages.Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.isActiveAndEnabled)
            {
                Messages.Call(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || !behaviour.m_AwakeCalled)
            {
                return;
            }
            behaviour.StopAllCoroutines();
            if (behaviour.enabled)
            {
                Messages.Call(behaviour, "OnDisable");
            }
        }

        internal static void HierarchyActivationChanged(GameObject gameObject, bool active)
        {
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (!Object.IsNull(component) && gameObject.activeInHierarchy == active)
                {
                    if (active)
                    {
                        Activate(component);
                    }
                    else
                    {
                        Deactivate(component);
                    }
                }
            }
            foreach (Transform child in gameObject.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    HierarchyActivationChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            MonoBehaviour monoBehaviour = behaviour as MonoBehaviour;
            if (monoBehaviour == null)
            {
                return;
            }
            // Here a MonoBehaviour that has not had Awake goes through Activate, which runs Awake
            // even when its GameObject is inactive in the hierarchy; in Unity, Awake waits until
            // the GameObject becomes active.
            if (!monoBehaviour.m_AwakeCalled)
            {
                Activate(monoBehaviour);
                return;
            }
            // Once Awake has run, this calls OnEnable or OnDisable without checking whether the
            // GameObject is active in the hierarchy; Unity calls neither while the GameObject is
            // inactive.
            Messages.Call(monoBehaviour, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroyed(Component component)
        {
            if (component.m_Destroyed)
            {
                return;
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && behaviour.m_AwakeCalled)
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Messages.Call(behaviour, "OnDisable");
                }
                behaviour.StopAllCoroutines();
                behaviour.CancelInvoke();
                Messages.Call(behaviour, "OnDestroy");
                s_Behaviours.Remove(behaviour);
            }
            component.m_GameObject.m_Components.Remove(component);
            component.m_Destroyed = true;
        }

        // Called by the frame loop: Start once, before the first Update.
        internal static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_StartCalled && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_StartCalled = true;
                    IEnumerator routine = Messages.Call(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_StartCalled && behaviour.isActiveAndEnabled)
                {
                    Messages.Call(behaviour, name);
                }
            }
        }

        internal static void Broadcast(string name, object value)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, name, value);
                }
            }
        }
    }
}
