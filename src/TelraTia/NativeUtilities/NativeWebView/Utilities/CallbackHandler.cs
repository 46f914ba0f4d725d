/*
 * Keeps two callback tables that are created on first access: Native, keyed by the events the
 * native view reports, and User, keyed by option kind for callbacks supplied when a view is
 * opened. Both live in static fields, so their registrations last until cleared.
 */
namespace TelraTia.NativeUtilities.NativeWebView.Utilities
{
    public static class CallbackHandler
    {
        public enum eKey
        {
            CLOSE,
            TIMEOUT,
            PAGE_LOAD
        }

        private static CallbackHandler<eKey>         m_Native;
        private static CallbackHandler<NativeWebViewOption.eType>    m_User;

        public static CallbackHandler<eKey> Native
        {
            get
            {
                if (m_Native == null)
                {
                    m_Native = new CallbackHandler<eKey>();
                }

                return m_Native;
            }
        }

        public static CallbackHandler<NativeWebViewOption.eType> User
        {
            get
            {
                if (m_User == null)
                {
                    m_User = new CallbackHandler<NativeWebViewOption.eType>();
                }

                return m_User;
            }
        }
    }
}
