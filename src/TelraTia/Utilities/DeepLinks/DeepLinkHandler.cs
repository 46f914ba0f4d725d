/*
 * Routes deep-link URIs to static methods marked with DeepLinkAttribute. On first use, the static
 * constructor scans every loaded type that implements IDeepLinkHandler and builds a lookup from
 * scheme to host to parameter count to one handler. HandleUri(string) trims and parses the text,
 * checks it against that lookup, splits the path into segments, picks a handler, converts each
 * segment to its parameter type and invokes the method. Malformed URIs, unknown schemes or hosts,
 * missing handlers and parameter-count mismatches are logged instead of thrown.
 */
using TelraTia.Utilities.DeepLinks.Extensions;
using TelraTia.Utilities.DeepLinks.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

using Debug = Debudge;

namespace TelraTia.Utilities.DeepLinks
{
    /// <summary>
    /// Class DeepLinkHandler.
    ///
    /// Static class which handles discovery and invocation of callbacks tied to DeepLink URIs
    /// (scheme://host(?|opt|path|params)) 
    /// This is the core component for DeepLink.
    /// </summary>
    public static class DeepLinkHandler
    {
        const string DEBUG_TAG = "DeepLinkHandler";
        const char SLASH = '/';
        /// <summary>
        /// Array form of SLASH for String.Split.
        /// </summary>
        static readonly char[] SPLIT_CHAR = { SLASH };
        static readonly Type INTERFACE_TYPE = typeof(IDeepLinkHandler);
        static readonly Type ATTRIBUTE_TYPE = typeof(DeepLinkAttribute);
        
        static readonly SchemeDictionary m_Handlers = new SchemeDictionary();

        /// <summary>
        /// Replaces the initializer's empty lookup with the discovered one. It runs once, before
        /// the class is first used, which is why the empty Load is enough to trigger discovery.
        /// </summary>
        static DeepLinkHandler()
        {
            m_Handlers = FindDeepLinkHandlers();
        }

        /// <summary>
        /// Format strings for LogErrorFormat; each placeholder index must match the argument order
        /// at its call site.
        /// </summary>
        static class Errors
        {
            public const string ADDING_OVERRIDING_HANDLER = "Adding handler {0} which will recieve all parameters, so {3} other handlers for {1}://{2} will never be called.";
            public const string DUPLICATE_HANDLER = "{0}://{1} already has a handler which takes {2} parameters! {3} will not be called!";
            public const string EXISTING_OVERRIDING_HANDLER = "{0}://{1} already has a handler that will get all parameters, so {2} will never be called";
            public const string INVALID_URI_FORMAT = "Invalid Uri Format";
            public const string MALFORMED_URI = "Received malformed deep link URI ({0}).";
            public const string MISMATCHED_PARAMETERS = "TargetParameterCountException: parameters do not match signature for Uri: {0}";
            public const string NOT_STATIC = "{0} in {1} uses [DeepLink] attribute but it is not a static function and will not be called!";
            public const string NO_HANDLER_FOUND = "No Handler for {0}://{1} takes {2} parameters!";
            public const string UNEXPECTED_HOST = "Received deep link URI with an unexpected host ({0}).";
            public const string UNEXPECTED_SCHEME = "Received deep link URI with an unexpected scheme ({0}).";
        }

        /// <summary>
        /// Ensures the <see cref="DeepLinkAttribute"/> handlers have been discovered.
        /// Discovery itself happens once, when this class is first used.
        /// </summary>
        public static void Load()
        {
        }

        /// <summary>
        /// Determines whether the given URI invokes any <see cref="DeepLinkAttribute"/>.
        /// </summary>
        /// <param name="uri">unencoded URI</param>
        public static void HandleUri(string uri)
        {
            // Null or empty input is ignored without logging.
            if (!string.IsNullOrEmpty(uri))
            {
                try
                {
                    // Leading and trailing whitespace is removed first. Text that Uri cannot
                    // parse, such as a string with no scheme, throws UriFormatException, which is
                    // caught below.
                    var dlUri = new Uri(uri.Trim());
                    if (VerifyUri(dlUri))
                    {
                        HandleUri(dlUri);
                    }
                }
                catch (UriFormatException)
                {
                    LogError(Errors.INVALID_URI_FORMAT);
                }
            }
        }

        /// <summary>
        /// Builds the scheme to host to parameter-count lookup. Only static, non-public methods
        /// qualify, because the binding flags omit Public. Each scheme and host level is created
        /// the first time a handler needs it.
        /// </summary>
        static SchemeDictionary FindDeepLinkHandlers()
        {
            var uriHandlers = new SchemeDictionary();

            // Get all the types that implement IDeepLinkHandler
            Type[] derivedTypes = INTERFACE_TYPE.GetDerivedTypes();

            foreach (Type type in derivedTypes)
            {
                // Find all of the non-public static and instance methods this type has
                MethodInfo[] staticMethods = type.GetMethods((BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic));

                // Choose methods that contain the DeepLinkAttribute
                foreach (MethodInfo staticMethod in staticMethods.Where((method) => method.GetCustomAttributes(ATTRIBUTE_TYPE, false).Length > 0).ToArray())
                {
                    // Only the first attribute on a method is used.
                    var attributes = (DeepLinkAttribute[])staticMethod.GetCustomAttributes(ATTRIBUTE_TYPE, true);

                    if (attributes != null && attributes.Length > 0)
                    {
                        var attribute = attributes[0];
                        
                        if (attribute != null)
                        {
                            // Instance methods are logged with NOT_STATIC and skipped.
                            if (staticMethod.IsStatic)
                            {
                                // Extract the DeepLinkAttribute from the method and save it      
                                string scheme = attribute.Uri.Scheme;
                                string host = attribute.Uri.Host;

                                // An attribute URI without a scheme or host is skipped silently.
                                if (!string.IsNullOrEmpty(scheme) && !string.IsNullOrEmpty(host))
                                {
                                    if (!uriHandlers.HasSchemeHandler(scheme))
                                    {
                                        uriHandlers.Add(scheme, new HostDictionary());
                                    }

                                    if (!uriHandlers.GetSchemeHandler(scheme).HasHostHandler(host))
                                    {
                                        uriHandlers.GetSchemeHandler(scheme).Add(host, new ParameterDictionary());
                                    }

                                    DeepLinkHandlerInfo mi = new DeepLinkHandlerInfo(staticMethod, attribute.OverrideHandlers);

                                    // Handlers are keyed by their declared parameter count, so one
                                    // host can have one handler for each count.
                                    int paramLength = mi.NbParameters;
                                    ParameterDictionary paramHandlers = uriHandlers.GetSchemeHandler(scheme).GetHostHandler(host);

                                    // Only one handler is kept per count: a later one with the
                                    // same count is logged as a duplicate and dropped, so the
                                    // order of type and method discovery decides which is kept.
                                    if (!paramHandlers.HasHandlerWithNbParams(paramLength))
                                    {
                                        // Once an overriding handler is registered, every later
                                        // handler for the host is rejected. An overriding handler
                                        // added after others is still registered, with an error
                                        // saying the others become unreachable, so each host holds
                                        // at most one overriding handler.
                                        bool hasOverridingHandler = paramHandlers.HasOverridingHandler;
                                        if (hasOverridingHandler)
                                        {
                                            LogErrorFormat(Errors.EXISTING_OVERRIDING_HANDLER, scheme, host, mi.ClassAndMethodName);
                                        }
                                        else
                                        {
                                            if (mi.IsOverridingHandler && paramHandlers.Count > 0)
                                            {
                                                LogErrorFormat(Errors.ADDING_OVERRIDING_HANDLER, mi.ClassAndMethodName, scheme, host, paramHandlers.Count);
                                            }

                                            paramHandlers.Add(paramLength, mi);
                                        }
                                    }
                                    else
                                    {
                                        LogErrorFormat(Errors.DUPLICATE_HANDLER, scheme, host, paramLength, mi.ClassAndMethodName);
                                    }
                                }
                            }
                            else
                            {
                                // Handle case where DeepLinkAttribute used on non-static function, this is not allowed.
                                LogErrorFormat(Errors.NOT_STATIC, staticMethod.Name, type.Name);
                            }
                        }
                    }
                }
            }

            return uriHandlers;
        }

        /// <summary>
        /// Handles the URI by calling methods tied to the various attributes.
        /// </summary>
        /// <param name="uri">Uri.</param>
        static void HandleUri(Uri uri)
        {
            // The lookup is repeated here; the public overload calls this only after VerifyUri has
            // confirmed the scheme and host.
            string scheme = uri.Scheme;
            string host = uri.Host;

            if (m_Handlers.HasSchemeHandler(scheme) && m_Handlers.GetSchemeHandler(scheme).HasHostHandler(host))
            {
                ParameterDictionary handlers = m_Handlers.GetSchemeHandler(scheme).GetHostHandler(host);
                string sub = uri.LocalPath.TrimStart(SLASH);
                string[] split = sub.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries);
                int splitLength = split.Length;
                DeepLinkHandlerInfo handler = null;

                Func<KeyValuePair<int, DeepLinkHandlerInfo>, bool> method_IsOverridingHandler = delegate (KeyValuePair<int, DeepLinkHandlerInfo> kvp) {
                    return kvp.Value.IsOverridingHandler;
                };

                // An overriding handler wins regardless of segment count; since registration
                // admits at most one per host, First returns that one.
                if (handlers.Where(method_IsOverridingHandler).Any())
                {
                    handler = handlers.Where(method_IsOverridingHandler).First().Value;
                }
                else if (handlers.ContainsKey(splitLength))
                {
                    handler = handlers[splitLength];
                }
                else
                {
                    // With no overriding handler and no count match, the error is logged and
                    // nothing is invoked.
                    LogErrorFormat(Errors.NO_HANDLER_FOUND, scheme, host, splitLength);
                    return;
                }
                
                ParameterInfo[] parameters = handler.Parameters;
                List<object> convertedParameters = new List<object>();

                if (parameters != null)
                {
                    // An overriding handler with a single string parameter receives the whole
                    // trimmed path, such as item/42, undivided.
                    if(parameters.Length == 1 && parameters[0].ParameterType == typeof(string) && handler.IsOverridingHandler)
                    {
                        convertedParameters.Add(sub);
                    }
                    else
                    {
                        // Otherwise segments map to parameters by position, and only when the
                        // counts match; if they don't, the list stays empty.
                        if (split.Length == parameters.Length)
                        {
                            for(int index = 0; index < parameters.Length; ++index)
                            {
                                TryAddParameter(split[index], parameters[index].ParameterType, ref convertedParameters);
                            }
                        }
                    }                    
                }

                try
                {
                    // If a conversion failed or the counts differed, the list is shorter than the
                    // signature and Invoke throws TargetParameterCountException, which is logged
                    // below with the URI.
                    handler.InvokeMethod(convertedParameters);
                }
                catch (TargetParameterCountException)
                {
                    LogErrorFormat(Errors.MISMATCHED_PARAMETERS, uri);
                }
            }
        }

        /// <summary>
        /// Attemps to add given parameter to the collection.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="parameterType"></param>
        /// <param name="parameters"></param>
        static void TryAddParameter(string text, Type parameterType, ref List<object> parameters)
        {
            // A failed conversion adds nothing, so the following arguments shift forward and the
            // final list is one short, which surfaces as a parameter-count error at invocation.
            object convertedParameter = TryConvertParameter(text, parameterType);

            if(convertedParameter != null)
            {
                parameters.Add(convertedParameter);
            }
        }

        /// <summary>
        /// Attempts to convert given parameter.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="parameterType"></param>
        /// <returns></returns>
        static object TryConvertParameter(string text, Type parameterType)
        {
            object convertedParameter = null;

            try
            {
                // Convert.ChangeType handles types that implement IConvertible. For example, "42"
                // becomes 42 for an int parameter, while "abc" throws FormatException, which is
                // logged and turned into null.
                convertedParameter = Convert.ChangeType(text, parameterType);
            }
            catch (Exception e)
            {
                LogError(e.ToString());
                convertedParameter = null;
            }

            return convertedParameter;
        }

        /// <summary>
        /// Verifies the deep link URI is valid
        /// </summary>
        /// <param name="uri">Uri.</param>
        static bool VerifyUri(Uri uri)
        {
            // Verify URI is well formed
            if (!uri.IsWellFormedOriginalString())
            {
                LogErrorFormat(Errors.MALFORMED_URI, uri);
                return false;
            }

            // Verify the scheme is expected
            if (!m_Handlers.ContainsKey(uri.Scheme))
            {
                LogErrorFormat(Errors.UNEXPECTED_SCHEME, uri);
                return false;
            }

            // Verify the host is expected
            if (!m_Handlers[uri.Scheme].ContainsKey(uri.Host))
            {
                LogErrorFormat(Errors.UNEXPECTED_HOST, uri);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both log helpers pass DEBUG_TAG ahead of the message to the aliased Debug type.
        /// </summary>
        static void LogError(string message)
        {
            Debug.LogError(DEBUG_TAG, message);
        }

        static void LogErrorFormat(string format, params object[] parameters)
        {
            Debug.LogErrorFormat(DEBUG_TAG, format, parameters);
        }
    }
}
