using System;

namespace TelraTia.Utilities.DeepLinks
{
    /// <summary>
    /// A flag used for a deep link handler.
    /// </summary>
    public class DeepLinkAttribute : Attribute
    {
        private readonly Uri m_Uri;
        private readonly bool m_GetFullParameters;

        /// <summary>
        /// Constructs a Deep Link attribute based on the given query string.
        /// </summary>
        /// <param name="deepLink">The deep link query extension on top of the URL.</param>
        public DeepLinkAttribute(string deepLink)
        {
            m_Uri = new Uri(deepLink);
        }

        /// <summary>
        /// Constructs a Deep Link attribute based on the given query string.
        /// </summary>
        /// <param name="deepLink">The deep link query extension on top of the URL.</param>
        /// <param name="overrideHandlers">If true, overrides any handlers the type generator may set.</param>
        public DeepLinkAttribute(string deepLink, bool overrideHandlers)
        {
            m_Uri = new Uri(deepLink);
            m_GetFullParameters = overrideHandlers;
        }

        /// <summary>
        /// The URI object for the attribute.
        /// </summary>
        public Uri Uri { get { return m_Uri; } }

        /// <summary>
        /// Returns true if the handler should assume all responsibilities for the URI.
        /// </summary>
        public bool OverrideHandlers { get { return m_GetFullParameters; } }
    }
}
