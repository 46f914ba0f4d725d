/*
 * Extension that hands any Unity Object subclass to ObjectExtensions.SafeDestroy, so the call can
 * be written as target.SafeDestroy().
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Extensions
{
    public static class GenericObjectExtensions
    {
        #region Destroy Wrapper
        /// <summary>
        /// Typed form of <see cref="ObjectExtensions.SafeDestroy"/>.
        /// </summary>
        public static void SafeDestroy<T>(this T target) where T : Object
        {
            ObjectExtensions.SafeDestroy(target);
        }
        #endregion // Destroy Wrapper
    }
}
