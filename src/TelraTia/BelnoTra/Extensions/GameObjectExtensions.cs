/*
 * Returns the requested component from a game object and adds one only when none is there, so a
 * caller such as LayoutFinalizer can rely on a helper component being present.
 */
using UnityEngine;
namespace TelraTia.BelnoTra.Extensions
{
    /// <summary>
    /// Extensions on <see cref="UnityEngine.GameObject"/>.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Attempts to retrieve the component. If not present, adds it.
        /// </summary>
        /// <typeparam name="T">The component type to retrieve or add.</typeparam>
        /// <param name="gameObject">This <see cref="UnityEngine.GameObject"/> instance.</param>
        /// <returns>The <see cref="T"/> instance on the game object.</returns>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            // Unity's overloaded equality treats a destroyed component as null, so that case also
            // adds a new one.
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
