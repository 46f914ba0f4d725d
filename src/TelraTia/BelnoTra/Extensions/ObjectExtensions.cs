/*
 * Destroys a Unity object with the call picked by Application.isEditor, which is true in the
 * editor both in and out of play mode. Both wrappers ignore a null target, pick a delegate, and
 * invoke it once.
 */
using System;
using UnityEngine;

namespace TelraTia.BelnoTra.Extensions
{
    public static class ObjectExtensions
    {
        #region Destroy Wrapper
        /// <summary>
        /// Extension for <see cref="UnityEngine.Object"/> that will destroy (at runtime) or destroy
        /// immediate (at editor time).
        /// </summary>
        /// <param name="target"></param>
        public static void SafeDestroy(this UnityEngine.Object target)
        {
            // Unity's equality also treats an already destroyed object as null, so that object is
            // skipped instead of being destroyed again.
            if (target != null)
            {
                Action<UnityEngine.Object> destroyAction = UnityEngine.Object.Destroy;
                Action<UnityEngine.Object> destroyImmediateAction = UnityEngine.Object.DestroyImmediate;
                Action<UnityEngine.Object> action = Application.isEditor ? destroyImmediateAction : destroyAction;
                action(target);
            }
        }

        /// <summary>
        /// Extension for <see cref="UnityEngine.Object"/> that will destroy immediate (at runtime) or
        /// destroy (at editor time).
        /// </summary>
        /// <param name="target"></param>
        public static void SafeDestroyImmediate(this UnityEngine.Object target)
        {
            if (target != null)
            {
                Action<UnityEngine.Object> destroyAction = UnityEngine.Object.Destroy;
                Action<UnityEngine.Object> destroyImmediateAction = UnityEngine.Object.DestroyImmediate;
                // The choice here is the reverse of SafeDestroy: Destroy inside the editor in play
                // mode and DestroyImmediate otherwise.
                Action<UnityEngine.Object> action = Application.isEditor && Application.isPlaying ? destroyAction : destroyImmediateAction;
                action(target);
            }
        }
        #endregion // Destroy Wrapper
    }
}
