/*
 * Three nested dictionaries make up the deep-link lookup: SchemeDictionary maps a scheme to a
 * HostDictionary, which maps a host to a ParameterDictionary, which maps a parameter count to a
 * handler. The Get methods use the indexer and throw KeyNotFoundException for a missing key, so
 * callers check the matching Has method first.
 */
using System.Collections.Generic;
using System.Linq;
using TelraTia.Utilities.DeepLinks;

namespace TelraTia.Utilities.DeepLinks.Types
{
    public class HostDictionary : Dictionary<string, ParameterDictionary>
    {
        public HostDictionary() : base()
        {

        }

        /// <summary>
        /// Keys use the default string comparer, so matching is case-sensitive.
        /// </summary>
        public bool HasHostHandler(string host)
        {
            return ContainsKey(host);
        }

        public ParameterDictionary GetHostHandler(string host)
        {
            return this[host];
        }
    }

    public class ParameterDictionary : Dictionary<int, DeepLinkHandlerInfo>
    {
        public ParameterDictionary() : base()
        {

        }

        /// <summary>
        /// Scans every entry on each read.
        /// </summary>
        public bool HasOverridingHandler
        {
            get
            {
                return this.Any(kvp => kvp.Value.IsOverridingHandler);
            }
        }

        public bool HasHandlerWithNbParams(int nbParams)
        {
            return ContainsKey(nbParams);
        }

        public DeepLinkHandlerInfo GetHandlerWithNbParams(int nbParams)
        {
            return this[nbParams];
        }
    }

    public class SchemeDictionary : Dictionary<string, HostDictionary>
    {
        public SchemeDictionary() : base()
        {

        }

        public HostDictionary GetSchemeHandler(string scheme)
        {
            return this[scheme];
        }

        public bool HasSchemeHandler(string scheme)
        {
            return ContainsKey(scheme);
        }
    }
}
