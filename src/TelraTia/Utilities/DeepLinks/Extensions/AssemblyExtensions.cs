using System;
using System.Linq;
using System.Reflection;

namespace TelraTia.Utilities.DeepLinks.Extensions
{
    /// <summary>
    /// Class AssemblyExtensions.
    ///
    /// Reflection helpers for the discovery of DeepLink handlers.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Returns the types of the assembly that could be loaded; an assembly that references a
        /// missing one still gives the rest of its types.
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <returns>Type[] the types that loaded</returns>
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
