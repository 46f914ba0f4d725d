using UnityApplication = UnityEngine.Application;

namespace TelraTia.Core.Compatibility
{
    /// <summary>
    /// Class for compatibility of Unity Application class.
    /// </summary>
    public static class Application
    {
        public static string identifier
        {
            get { return GetIdentifier(); }
        }

        private static string GetIdentifier()
        {
            return UnityApplication.identifier;
        }
    }
}
