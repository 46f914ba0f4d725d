// Stand-in helper (no Unity counterpart; Unity does this in ExecuteEvents): finds the active handlers of an event on a GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    internal static class EventHandlers
    {
        public static List<T> Get<T>(GameObject target) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }

            foreach (Component component in target.GetComponents<Component>())
            {
                T handler = component as T;
                Behaviour behaviour = component as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }
}
