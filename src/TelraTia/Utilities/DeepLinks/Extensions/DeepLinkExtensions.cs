using System;
using System.Linq;

namespace TelraTia.Utilities.DeepLinks.Extensions
{
    /// <summary>
    /// Class DeepLinkExtensions.
    ///
    /// Provides useful extended functionality for the usage of DeepLink.
    /// </summary>
    public static class DeepLinkExtensions
    {
        /// <summary>
        /// Returns all the derived types for the type t.
        ///
        /// Useful way to find classes that implement an interface etc.
        /// </summary>
        /// <param name="t">base type</param>
        /// <returns>Type[] all the derived types from the base type t</returns>
        public static Type[] GetDerivedTypes(this Type t)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetLoadableTypes().Where(n => n != t && t.IsAssignableFrom(n))).ToArray();
        }
    }
}
