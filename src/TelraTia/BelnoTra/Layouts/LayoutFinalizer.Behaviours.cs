/*
 * The other half of LayoutFinalizer: switches behaviours of one type on or off on an object, its
 * children, or both.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Layouts
{
    public partial class LayoutFinalizer
    {
        /// <summary>
        /// Sets enabled on every behaviour of type T found on the target (if includeSelf) and on
        /// its descendants, active or not (if includeChildren).
        /// </summary>
        private static void SetBehavioursEnabled<T>(GameObject target, bool isEnabled, bool includeChildren, bool includeSelf) where T : Behaviour
        {
            if (target == null)
            {
                return;
            }

            T[] behaviours = includeChildren ? target.GetComponentsInChildren<T>(true) : target.GetComponents<T>();

            foreach (T behaviour in behaviours)
            {
                bool isOnSelf = behaviour.gameObject == target;

                if (behaviour != null && (isOnSelf ? includeSelf : includeChildren))
                {
                    behaviour.enabled = isEnabled;
                }
            }
        }
    }
}
